/*
 * Checks the data-binding layer: the startup controller's weighted progress as read by a binding
 * path, a BoolSelector driven by a list element path, and a ComponentGetter that writes a
 * component into a bound model. Paths are resolved through BindingManager.Instance, into which
 * BindUtility.AddSource or a DataContext's Source puts the models. Each test resets the engine
 * over a fresh data folder and steps frames so that the components start before their sources
 * appear.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.DontDance;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BindingTests
{
    /// <summary>
    /// A controllable task: the test sets Progress and IsDone by hand, and StartTask records the
    /// object's name in the shared list so the start order can be asserted.
    /// </summary>
    public class StepTask : MonoBehaviour, ITask
    {
        public List<string> started;
        public float Progress { get; set; }
        public bool IsDone { get; set; }
        public void StartTask() { started.Add(name); }
    }

    public class IconModel : BindableObject
    {
        Component icon;
        /// <summary>
        /// SetProperty is the change notification that lets a bound ComponentGetter write into and
        /// clear this property.
        /// </summary>
        public Component Icon { get { return icon; } set { SetProperty(ref icon, value); } }
    }

    static void ResetEngine()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH",
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BindingTests-" + Guid.NewGuid()));
        EngineLoop.Reset();
    }

    [Fact]
    public void StartupController_RunsTasksInOrderWithWeightedProgress()
    {
        ResetEngine();
        var started = new List<string>();
        StepTask first = null, second = null;
        EngineLoop.BuildScene(() =>
        {
            first = new GameObject("First").AddComponent<StepTask>();
            second = new GameObject("Second").AddComponent<StepTask>();
            first.started = second.started = started;
            var controller = new GameObject("Startup").AddComponent<StartupController>();
            controller.configs = new List<StartupController.TaskConfig>
            {
                new StartupController.TaskConfig { worker = first.gameObject, weight = 1 },
                new StartupController.TaskConfig { worker = second.gameObject, weight = 3 },
            };
        });
        // Reads the controller's published progress by binding path after each frame.
        Func<object> progress = () => BindingUtility.ResolvePath(BindingManager.Instance, "Startup.Progress");

        EngineLoop.Step();
        Assert.Equal(new[] { "First" }, started);
        first.Progress = 0.5f;
        EngineLoop.Step();
        // Weights 1 and 3 sum to 4: half of the first task gives 0.5 × 1/4 = 0.125; first done
        // gives 0.25; half of the second adds 0.5 × 3/4 for 0.625; both done give 1.
        Assert.Equal(0.125f, progress());
        first.IsDone = true;
        EngineLoop.Step();
        Assert.Equal(new[] { "First", "Second" }, started);
        Assert.Equal(0.25f, progress());
        second.Progress = 0.5f;
        EngineLoop.Step();
        Assert.Equal(0.625f, progress());
        second.IsDone = true;
        EngineLoop.Step();
        Assert.Equal(1f, progress());
    }

    [Fact]
    public void BoolSelector_FollowsListIndexAndNotifyAll()
    {
        ResetEngine();
        var page = new PropPageModel();
        page.PropItemModelList.AddRange(new[] { new PropItemModel(new ItemData { itemID = 5 }), new PropItemModel(new ItemData { itemID = 6 }) });
        var unlocked = new GameObject("Unlocked");
        var mask = new GameObject("LockMask");
        var selector = new GameObject("Selector").AddComponent<BoolSelector>();
        // Index 1 is the item with itemID 6 until the list changes.
        selector.path = "GalleryPage.PropItemModelList.1.IsUnlock";
        selector.targets = new[] { unlocked };
        selector.inverseTargets = new[] { mask };
        EngineLoop.Step();
        // With no source under GalleryPage yet, the selector leaves both objects as created,
        // active.
        Assert.True(unlocked.activeSelf && mask.activeSelf);

        BindUtility.AddSource(page, "GalleryPage");
        Assert.False(unlocked.activeSelf);
        Assert.True(mask.activeSelf);
        // Collecting item 6 unlocks index 1, so the targets turn on and the inverse targets off.
        page.PropItemModelList[1].SetStateMsg(new CollectItem { ItemID = 6 });
        Assert.True(unlocked.activeSelf);
        Assert.False(mask.activeSelf);
        Assert.Equal(true, BindingUtility.ResolvePath(BindingManager.Instance, "GalleryPage.PropItemModelList.1.IsUnlock"));

        // Inserting at 0 shifts the unlocked item to index 2, so index 1 now points at the locked
        // item 5; index 3 is past the end and resolves to null.
        page.PropItemModelList.Insert(0, new PropItemModel(new ItemData { itemID = 7 }));
        Assert.False(unlocked.activeSelf);
        Assert.True(mask.activeSelf);
        Assert.Null(BindingUtility.ResolvePath(BindingManager.Instance, "GalleryPage.PropItemModelList.3.IsUnlock"));
        BindUtility.RemoveSource(page);
    }

    [Fact]
    public void ComponentGetter_PublishesTargetAndClearsItWhenDestroyed()
    {
        ResetEngine();
        var model = new IconModel();
        var box = new GameObject("Box").AddComponent<DataContext>();
        var icon = new GameObject("Icon");
        icon.transform.SetParent(box.transform);
        var image = icon.AddComponent<Image>();
        var getter = icon.AddComponent<ComponentGetter>();
        getter.path = "Icon";
        getter.target = image;
        EngineLoop.Step();
        Assert.Null(model.Icon);

        // Setting the parent DataContext's source publishes the image into model.Icon; destroying
        // the icon object clears it on the next frame.
        box.Source = model;
        Assert.Same(image, model.Icon);
        UnityEngine.Object.Destroy(icon);
        EngineLoop.Step();
        Assert.Null(model.Icon);
    }
}
