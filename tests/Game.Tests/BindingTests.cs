using System;
using System.Collections.Generic;
using Gravity;
using Gravity.DataBinding;
using Gravity.DontDance;
using Lidgren.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BindingTests
{
    public class PanelModel : BindableObject
    {
        string title;
        public string Title { get { return title; } set { SetProperty(ref title, value); } }
    }

    public class MenuModel : BindableObject
    {
        PanelModel panel;
        public PanelModel Panel { get { return panel; } set { SetProperty(ref panel, value); } }
    }

    public class Label
    {
        public int Writes;
        string text = "unset";
        public string Text { get { return text; } set { text = value; Writes++; } }
    }

    public class StepTask : MonoBehaviour, ITask
    {
        public List<string> started;
        public float Progress { get; set; }
        public bool IsDone { get; set; }
        public void StartTask() { started.Add(name); }
    }

    // Like LevelPanelViewModel: registers first, then assigns its command without notification.
    public class ReturnPanelViewModel : BindableMonoBehaviour
    {
        public bool allowed = true;
        public int returns;
        public ICommand ReturnCommand { get; private set; }

        void Start()
        {
            BindUtility.AddSource(this, "ReturnPanelViewModel");
            ReturnCommand = new RelayCommand(() => returns++, () => allowed);
        }

        void OnDestroy() { BindUtility.RemoveSource(this); }
    }

    public class IconModel : BindableObject
    {
        Component icon;
        public Component Icon { get { return icon; } set { SetProperty(ref icon, value); } }
    }

    static void ResetEngine()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH",
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BindingTests-" + Guid.NewGuid()));
        EngineLoop.Reset();
    }

    [Fact]
    public void ButtonBinder_ExecutesBoundCommandAndFollowsCanExecute()
    {
        ResetEngine();
        Button button = null;
        ReturnPanelViewModel viewModel = null;
        EngineLoop.BuildScene(() =>
        {
            var panel = new GameObject("ChooseLevel");
            panel.AddComponent<DataContext>().sourcePath = "ReturnPanelViewModel";
            var child = new GameObject("ReturnButton");
            child.transform.SetParent(panel.transform);
            button = child.AddComponent<Button>();
            child.AddComponent<ButtonBinder>().path = "ReturnCommand";
            viewModel = new GameObject("ViewModel").AddComponent<ReturnPanelViewModel>();
        });

        EngineLoop.Step();
        button.Click();
        Assert.Equal(1, viewModel.returns);

        viewModel.allowed = false;
        EngineLoop.Step();
        Assert.False(button.interactable);
        button.onClick.Invoke();
        Assert.Equal(1, viewModel.returns);

        viewModel.allowed = true;
        EngineLoop.Step();
        Assert.True(button.interactable);
        button.Click();
        Assert.Equal(2, viewModel.returns);
    }

    [Fact]
    public void Binding_FollowsDottedPathAndResetsTargetOnRemoveSource()
    {
        ResetEngine();
        var label = new Label();
        var binding = new Binding("Panel.Title", label, "Text") { Flags = Binding.ControlFlags.ResetTargetValue };
        var context = new GameObject("Panel").AddComponent<DataContext>();
        context.sourcePath = "BindingTestMenu";
        var child = new GameObject("Title");
        child.transform.SetParent(context.transform);
        EngineLoop.Step();
        IDataContext found;
        BindingUtility.AddBinding(binding, child.transform, out found);
        Assert.Same(context, found);
        Assert.False(binding.IsBound);

        var menu = new MenuModel { Panel = new PanelModel { Title = "first" } };
        BindUtility.AddSource(menu, "BindingTestMenu");
        Assert.True(binding.IsBound);
        Assert.Equal("first", label.Text);

        menu.Panel.Title = "second";
        Assert.Equal("second", label.Text);
        var old = menu.Panel;
        menu.Panel = new PanelModel { Title = "third" };
        Assert.Equal("third", label.Text);
        int writes = label.Writes;
        old.Title = "stale";
        Assert.Equal(writes, label.Writes);

        BindUtility.RemoveSource(menu);
        Assert.False(binding.IsBound);
        Assert.Null(label.Text);
    }

    [Fact]
    public void ObservableDictionary_RaisesFromDictionaryDeltaRead()
    {
        var oldState = new Dictionary<int, int> { { 1, 10 }, { 2, 20 } };
        var newState = new Dictionary<int, int> { { 2, 20 }, { 3, 30 } };
        var dictionary = new ObservableDictionary<int, int>();
        foreach (var pair in oldState)
            dictionary.Add(pair.Key, pair.Value);
        var buffer = new NetBuffer();
        buffer.WritePrimitiveDictionaryDelta(newState, oldState);
        buffer.Position = 0;
        var events = new List<string>();
        dictionary.CollectionChanged += (sender, args) =>
        {
            Assert.Same(dictionary, sender);
            foreach (KeyValuePair<int, int> pair in args.NewItems ?? new object[0])
                events.Add(args.Action + " " + pair.Key + "=" + pair.Value);
            foreach (KeyValuePair<int, int> pair in args.OldItems ?? new object[0])
                events.Add(args.Action + " " + pair.Key + "=" + pair.Value);
        };
        buffer.ReadPrimitiveDictionaryDelta(dictionary);

        Assert.Equal(new[] { "Remove 1=10", "Add 3=30" }, events);
        Assert.Equal(newState, new Dictionary<int, int>(dictionary));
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
        Func<object> progress = () => BindingUtility.ResolvePath(BindingManager.Instance, "Startup.Progress");

        EngineLoop.Step();
        Assert.Equal(new[] { "First" }, started);
        first.Progress = 0.5f;
        EngineLoop.Step();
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
        selector.path = "GalleryPage.PropItemModelList.1.IsUnlock";
        selector.targets = new[] { unlocked };
        selector.inverseTargets = new[] { mask };
        EngineLoop.Step();
        Assert.True(unlocked.activeSelf && mask.activeSelf);

        BindUtility.AddSource(page, "GalleryPage");
        Assert.False(unlocked.activeSelf);
        Assert.True(mask.activeSelf);
        page.PropItemModelList[1].SetStateMsg(new CollectItem { ItemID = 6 });
        Assert.True(unlocked.activeSelf);
        Assert.False(mask.activeSelf);
        Assert.Equal(true, BindingUtility.ResolvePath(BindingManager.Instance, "GalleryPage.PropItemModelList.1.IsUnlock"));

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

        box.Source = model;
        Assert.Same(image, model.Icon);
        UnityEngine.Object.Destroy(icon);
        EngineLoop.Step();
        Assert.Null(model.Icon);
    }
}
