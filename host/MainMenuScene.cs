using System.Collections.Generic;
using System.Linq;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

// The main menu scene ("MainMenu", loaded by SceneLoadingTask and LevelOverViewModel) as its scene file would hold it:
// ScreenManagerEx with the screens' panels in named states, the message boxes (panels too, listed in MessageBoxManager,
// each with a DataContext for its MessageBoxViewModel), and each view model on its own root object. A panel's
// DataContext takes its view model by source name; its MenuPanelItem names the command the back key runs.
public static class MainMenuScene
{
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        var mainMenu = Panel(canvas, "MainMenuPanel", "MainMenuPanelViewModel", null);
        var chooseLevel = Panel(canvas, "ChooseLevelPanel", "LevelPanelViewModel", "ReturnCommand");
        var propShow = Panel(canvas, "PropShowPanel", "PropShowViewModel", "CloseCommand");
        var chapterPanel = Panel(canvas, "LevelPanel", "LevelViewModel", "CloseCommand");
        var avatarPanel = Panel(canvas, "AvatarPanel", "AvatarViewModel", "CloseCommand");
        var boxes = new[]
        {
            Box(canvas, "SettingMessagebox", "GameSettingViewModel", "CloseCommand"),
            Box(canvas, "QuitMessagebox", "QuitMessageViewModel", "CancelCommand"),
            Box(canvas, "ExitMessagebox", null, "NoCommand"),
            Box(canvas, "BookMessagebox", null, "NoCommand"),
            Box(canvas, "DailyRewardMessagebox", "DailyRewardViewModel", "CloseCommand"),
            Box(canvas, "DailyMissionMessagebox", "DailyMissionViewModel", "CloseCommand"),
            Box(canvas, "LevelBeginMessagebox", "LevelBeginViewModel", "CloseCommand"),
            Box(canvas, "ShopMessagebox", "ShopViewModel", "CloseCommand"),
            Box(canvas, "PreviewMessagebox", "PreviewViewModel", "CloseCommand"),
            Box(canvas, "LadderMessagebox", "PlayerViewModel", "CloseInfoCommand"),
            Box(canvas, "LadderRewardMessagebox", "PlayerViewModel", "CloseCommand"),
            Box(canvas, "AdsGachaboxMessagebox", null, "NoCommand"),
            Box(canvas, "MaskMessagebox", null, "NoCommand"),
        };

        var screens = new GameObject("ScreenManagerEx").AddComponent<ScreenManagerEx>();
        screens.startState = ScreenStates.MainMenu;
        screens.panels = new[] { mainMenu, chooseLevel, propShow, chapterPanel, avatarPanel }.Concat(boxes).ToArray();
        screens.screenStates = new[]
        {
            State(ScreenStates.MainMenu, mainMenu),
            State(ScreenStates.ChooseLevel, chooseLevel),
            State(ScreenStates.PropShow, propShow),
            State("MainMenuPanel", mainMenu),
            State("LevelPanel", chapterPanel),
            State("AvatarPanel", avatarPanel),
        };
        screens.gameObject.AddComponent<ScreenManagerInitState>();
        new GameObject("MessageBoxManager").AddComponent<MessageBoxManager>().messageBoxList = boxes;
        var instances = new GameObject("InstanceManager").AddComponent<InstanceManager>();
        instances.isMainMenu = true;
        AudioScene.Create(AudioUsage.MainMenuAudio);

        var scrollSnap = Child(chooseLevel, "ScrollSnap");
        scrollSnap.AddComponent<HorizontalScrollSnap>();
        scrollSnap.AddComponent<PaginationManager>();
        new GameObject("MainMenuPanelViewModel").AddComponent<MainMenuPanelViewModel>();
        var levelPanel = new GameObject("LevelPanelViewModel").AddComponent<LevelPanelViewModel>();
        levelPanel.horizontalScrollSnap = scrollSnap.GetComponent<HorizontalScrollSnap>();
        levelPanel.pageManager = scrollSnap.GetComponent<PaginationManager>();
        new GameObject("PropShowViewModel").AddComponent<PropShowViewModel>();
        new GameObject("GameSettingViewModel").AddComponent<GameSettingViewModel>();
        new GameObject("QuitMessageViewModel").AddComponent<QuitMessageViewModel>();
        new GameObject("MenuAd").AddComponent<MenuAd>();
        new GameObject("ToastController").AddComponent<ToastController>();

        // The runner menus: main menu, chapters and avatars, with the boxes' view models, the ads and the fly targets.
        instances.mainMenu = new GameObject("MainMenuViewModel").AddComponent<MainMenuViewModel>();
        instances.levelBegin = new GameObject("LevelBeginViewModel").AddComponent<LevelBeginViewModel>();
        instances.preview = new GameObject("PreviewViewModel").AddComponent<PreviewViewModel>();
        new GameObject("LevelViewModel").AddComponent<LevelViewModel>().scrollSnap = Child(chapterPanel, "ScrollSnap").AddComponent<HorizontalScrollSnap>();
        new GameObject("AvatarViewModel").AddComponent<AvatarViewModel>();
        new GameObject("ShopViewModel").AddComponent<ShopViewModel>();
        new GameObject("TreasureViewModel").AddComponent<TreasureViewModel>();
        new GameObject("DailyRewardViewModel").AddComponent<DailyRewardViewModel>();
        new GameObject("DailyMissionViewModel").AddComponent<DailyMissionViewModel>();
        new GameObject("PlayerViewModel").AddComponent<PlayerViewModel>();
        new GameObject("AdvertisementViewModel").AddComponent<AdvertisementViewModel>();
        new GameObject("BannerController").AddComponent<BannerController>();
        new GameObject("ResumeAdController").AddComponent<ResumeAdController>();
        new GameObject("LoadImageManager").AddComponent<LoadImageManager>();
        var fly = new GameObject("UIItemFlyManager").AddComponent<UIItemFlyManager>();
        fly.flyItemParent = Child(canvas, "FlyItems").transform;
        fly.rewardTarget = new[] { new UIItemFlyManager.RewardTargetConfig { type = UIItemFlyManager.TargetType.Diamond, targetTransform = Child(mainMenu, "Diamond").transform } };

        // The item cells of the boxes and screens, as many as they hold, each taking its item by path: a claimed
        // reward flies from its cell; the avatar screen's avatars, trails and roads and the preview box's item show
        // their models, rendered by the 3D controller; the promoted apps' icons load from their addresses.
        GameObject Named(string name) => boxes.First(b => b.name == name);
        for (int i = 0; i < 6; i++) RewardFly(Named("DailyRewardMessagebox"), "DailyRewardViewModel.SignInItemList." + i, "GoldFlyTrigger", "FlyDone");
        for (int i = 0; i < 3; i++) RewardFly(Named("DailyMissionMessagebox"), "DailyMissionViewModel.DailyMissionsItemList." + i + ".AwardList.0", "FlyEvent", null);
        RewardFly(Named("LadderRewardMessagebox"), "PlayerViewModel.RewardItems.0", "FlyEvent", null);
        // The 3D controller comes before its cells, so it renders a model loaded in a frame before that frame's
        // refresh of the cells' bindings.
        var models = new GameObject("UI3DController").AddComponent<UI3DController>();
        models.BasePath = "Models";
        models.startRender = true;
        models.targetCamera = Child(models.gameObject, "Camera").AddComponent<Camera>();
        models.itemParent = Child(models.gameObject, "Models").transform;
        models.itemParent.gameObject.AddComponent<UI3DModelFloat>().curve = new AnimationCurve(new Keyframe(0, -1), new Keyframe(0.5f, 1), new Keyframe(1, -1));
        foreach (var (list, count) in new[] { ("AvatarGradeItemList", 4), ("TailGradeItemList", 2), ("RoadGradeItemList", 3) })
            for (int i = 0; i < count; i++) Model(avatarPanel, "AvatarViewModel." + list + ".0.AvatarItemList." + i, "IsNeesRefreshModel");
        Model(Named("PreviewMessagebox"), "PreviewViewModel", "IsAvatarItem");
        for (int i = 0; i < 2; i++)
        {
            var app = Cell(mainMenu, "MainMenuViewModel.AppItemList." + i);
            var icon = app.AddComponent<LoadImageItem>();
            icon.imageIcon = app.AddComponent<Image>();
            app.GetComponent<DataContext>().AddBinding(new Binding("UrlString", icon, "ImageUrl"));
        }
    }

    // A cell of a box or screen: its DataContext takes the item at source, a path from a binding source.
    static GameObject Cell(GameObject parent, string source)
    {
        var cell = Child(parent, "Cell");
        cell.AddComponent<DataContext>().sourcePath = source;
        return cell;
    }

    // The cell of a reward: its fly event (eventPath) sends a fly item from the cell to the fly manager's target.
    static void RewardFly(GameObject box, string source, string eventPath, string donePath)
    {
        var cell = Cell(box, source);
        var binding = new Binding(eventPath, new FlyOnEvent { cell = cell, donePath = donePath }, "Event");
        binding.Flags = Binding.ControlFlags.ResetTargetValue;
        cell.GetComponent<DataContext>().AddBinding(binding);
    }

    // A cell that shows its item's model: the binder gives the model item the item's prefab name and dirty flag.
    static void Model(GameObject parent, string source, string dirtyPath)
    {
        var cell = Cell(parent, source);
        cell.AddComponent<UI3DModelItem>().target = cell.AddComponent<RawImage>();
        var binder = cell.AddComponent<UI3DModelItemBinder>();
        binder.prefabNamePath = "AssetName";
        binder.dirtyPath = dirtyPath;
    }

    // Listens to the bound reward's fly event: on true a UIFlyItem flies from the cell to the target, and its end sets
    // the reward's donePath (if any), as the box's view does.
    class FlyOnEvent
    {
        public GameObject cell;
        public string donePath;
        BooleanEvent flyEvent;

        public BooleanEvent Event
        {
            set
            {
                flyEvent?.RemoveListener(Fly);
                flyEvent = value;
                flyEvent?.AddListener(Fly);
            }
        }

        void Fly(bool fly)
        {
            if (!fly) return;
            var manager = UIItemFlyManager.Instance;
            var item = Child(manager.flyItemParent.gameObject, "FlyItem").AddComponent<UIFlyItem>();
            item.duration = 0.5f;
            item.mainMenu = true;
            var reward = cell.GetComponent<DataContext>().Source;
            item.StartFlyingFromUI2UI(cell.transform.position, manager.GetTarget(UIItemFlyManager.TargetType.Diamond).position, () =>
            {
                if (donePath != null) BindingUtility.SetValue(reward, donePath, true);
            });
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Panel(GameObject canvas, string name, string source, string exitCommand)
    {
        var panel = Child(canvas, name);
        panel.AddComponent<DataContext>().sourcePath = source;
        if (exitCommand != null)
        {
            var exit = panel.AddComponent<MenuPanelItem>();
            exit.supportPhysicExit = true;
            exit.exitCommandPath = exitCommand;
        }
        return panel;
    }

    // The box's own DataContext gets its MessageBoxViewModel from MessageBoxManager; a box with its own view model
    // binds its content to that source.
    static GameObject Box(GameObject canvas, string name, string source, string exitCommand)
    {
        var box = Child(canvas, name);
        box.AddComponent<DataContext>();
        var exit = box.AddComponent<MenuPanelItem>();
        exit.supportPhysicExit = true;
        exit.exitCommandPath = exitCommand;
        if (source != null)
        {
            var content = Child(box, "Content");
            content.AddComponent<DataContext>().sourcePath = source;
            exit.contextPoint = content.transform;
        }
        return box;
    }

    public static ScreenManagerEx.ScreenState State(string name, params GameObject[] panels)
    {
        return new ScreenManagerEx.ScreenState { name = name, tag = ScreenManagerEx.ScreenStateTag.Storable, panels = new List<GameObject>(panels) };
    }
}
