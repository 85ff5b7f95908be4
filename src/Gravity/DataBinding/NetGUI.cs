// Namespace of the framework's network GUI binders.
namespace Gravity.DataBinding.NetGUI
{
}
