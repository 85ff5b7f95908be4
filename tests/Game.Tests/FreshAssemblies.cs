using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>Runs a test job on fresh copies of the assemblies, as a new process would run it: the server, the save
/// and the client models keep their state in statics.</summary>
static class FreshAssemblies
{
    public static object Run(string type, string job, params object[] args)
    {
        var asm = Load(typeof(FreshAssemblies).Assembly.Location);
        try { return asm.GetType(type).GetMethod(job, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args); }
        catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
    }

    /// <summary>Loads the assembly at path, and the assemblies beside it that it references, into a load context of their own.</summary>
    public static Assembly Load(string path) => new Context().LoadFromAssemblyPath(path);

    class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
