/*
 * Drives the game's screens as named states, each listing the panels it shows, and keeps a stack
 * of state names as the back history. Awake indexes the panels and states, hides every panel and
 * enters startState. Every state change goes through DoChangeState, which fires the exit and enter
 * events, opens and closes panels through EnablePanel, and finally calls ApplySortingOrder. Each
 * panel's opened flag is the shared truth that RefreshOpenList, the close coroutine and the back
 * handling all read. A closing panel with an enabled Animator stays active until its animation
 * reaches a state tagged Closed or maxWaitTime runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManagerEx : MonoBehaviour
{
    /// <summary>
    /// One named screen configuration: the panels it shows and the events raised when it is
    /// entered, left or restored from a memento.
    /// </summary>
    [System.Serializable]
    public class ScreenState
    {
        public string name;
        /// <summary>
        /// Temporary states are popped off the stack by PushState when another state is pushed on
        /// top of them; Storable states stay in the history.
        /// </summary>
        public ScreenManagerEx.ScreenStateTag tag;
        public List<GameObject> panels;

        /// <summary>
        /// Subscribed only through RegisterStateEvent and the other Register methods, and raised
        /// through the public On methods below.
        /// </summary>
        internal event System.Action EnterState;
        internal event System.Action ExitState;
        internal event System.Action MementoState;

        public void OnEnterState()
        {
            EnterState?.Invoke();
        }

        public void OnExitState()
        {
            ExitState?.Invoke();
        }

        public void OnMementoState()
        {
            MementoState?.Invoke();
        }
    }

    /// <summary>
    /// Per-panel bookkeeping built once in Awake; opened is the logical state and can differ from
    /// activeSelf while a close animation plays.
    /// </summary>
    public class PanelItem
    {
        public GameObject panel = null;
        public CanvasSortingGroup sortingGroup = null;
        public MenuPanelItem menuPanelItem = null;
        public bool opened = false;

        /// <summary>
        /// Read live from the transform, so the value changes whenever panels are reordered with
        /// SetAsLastSibling.
        /// </summary>
        public int siblingIndex { get { return panel.transform.GetSiblingIndex(); } }
    }

    /// <summary>
    /// Saved screen history: stateList holds state names, and messageBox optionally names a message
    /// box to reopen.
    /// </summary>
    public class StateMemento
    {
        public List<string> stateList = null;
        public string messageBox = null;

        public StateMemento()
        {
            stateList = new List<string>();
        }

        /// <summary>
        /// After Reset, messageBox is the empty string rather than null.
        /// </summary>
        public void Reset()
        {
            stateList.Clear();
            messageBox = string.Empty;
        }

        /// <summary>
        /// Copies the list entries; a null or empty messageBox in the source leaves this one as the
        /// empty string set by Reset.
        /// </summary>
        public void SetData(StateMemento other)
        {
            Reset();
            stateList.AddRange(other.stateList);
            if (!string.IsNullOrEmpty(other.messageBox))
            {
                messageBox = other.messageBox;
            }
        }
    }

    /// <summary>
    /// A stack backed by a List whose last element is the top, so it can also be searched and have
    /// entries removed from the middle.
    /// </summary>
    public class ListStack<T>
    {
        private List<T> contentList = null;
        public int Count
        {
            get { return contentList.Count; }
        }
        public ListStack()
        {
            contentList = new List<T>();
        }

        public bool Contains(T t)
        {
            return contentList.Contains(t);
        }

        /// <summary>
        /// On an empty stack, Pop and Peek return default(T), which is null for the string stack
        /// used here.
        /// </summary>
        public T Pop()
        {
            if (Count > 0)
            {
                T element = contentList[Count - 1];
                contentList.RemoveAt(Count - 1);
                return element;
            }

            return default(T);
        }

        public void Push(T t)
        {
            contentList.Add(t);
        }

        public T Peek()
        {
            if (Count > 0)
            {
                return contentList[Count - 1];
            }
            return default(T);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry, the one nearest the bottom.
        /// </summary>
        public void Remove(T t)
        {
            if (contentList.Contains(t))
            {
                contentList.Remove(t);
            }
        }

        public void Clear()
        {
            contentList.Clear();
        }

        /// <summary>
        /// Returns the backing list itself, so changes to the result change the stack.
        /// </summary>
        public List<T> ToList()
        {
            return contentList;
        }
    }

    public enum ScreenStateTag
    {
        Storable,
        Temporary,
    }

    /// <summary>
    /// Upper bound handed to the Timer in DisablePanel; once it ends, the panel is deactivated even
    /// if no Closed animator state was seen.
    /// </summary>
    public float maxWaitTime = 10f;

    public string startState;

    public GameObject[] panels;
    public ScreenState[] screenStates;

    /// <summary>
    /// Gap between the sorting orders given to successive open panels, leaving room for per-panel
    /// offsets.
    /// </summary>
    public int panelOrderStep = 10;

    public bool enableDebug = false;

    ScreenState currentState = null;
    private Dictionary<string, GameObject> panelNameDictionary = null;
    private Dictionary<string, ScreenState> stateDictionary = null;
    private Dictionary<GameObject, PanelItem> panelItemDictionary = null;
    private List<PanelItem> openList = null;
    ListStack<string> stateStack = null;

    private static ScreenManagerEx instance;
    public static ScreenManagerEx Instance
    {
        get
        {
            if (!instance)
            {
                // Lazy lookup covers callers that run before this object's Awake has set the
                // field.
                instance = FindObjectOfType(typeof(ScreenManagerEx)) as ScreenManagerEx;
            }
            return instance;
        }
    }
    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Panel names and state names must be unique, because Dictionary.Add throws on a duplicate
    /// key.
    /// </summary>
    void Awake()
    {
        instance = this;

        panelNameDictionary = new Dictionary<string, GameObject>();
        foreach (GameObject panel in panels)
        {
            panelNameDictionary.Add(panel.name, panel.gameObject);
        }

        panelItemDictionary = new Dictionary<GameObject, PanelItem>();
        foreach (GameObject panel in panels)
        {
            var sortingGroup = panel.GetComponent<CanvasSortingGroup>();
            var menuPanelItem = panel.GetComponent<MenuPanelItem>();
            var item = new PanelItem
            {
                panel = panel,
                opened = false,
                sortingGroup = sortingGroup,
                menuPanelItem = menuPanelItem
            };
            panelItemDictionary.Add(panel, item);
        }

        openList = new List<PanelItem>();
        stateStack = new ListStack<string>();

        // Panels are deactivated directly rather than through ClosePanel, so no close animation
        // plays at startup.
        foreach (GameObject panel in panels)
        {
            panel.SetActive(false);
        }

        stateDictionary = new Dictionary<string, ScreenState>();
        foreach (ScreenState state in screenStates)
        {
            stateDictionary.Add(state.name, state);
        }

        // The stack is empty here, so ChangeState only pushes startState, and the stack is never
        // empty after this.
        ChangeState(startState);
    }

    public int StateStackCount
    {
        get { return stateStack.Count; }
    }

    void OpenPanel(GameObject panel)
    {
        if (enableDebug)
        {
            Debug.LogFormat("Open panel: {0}", panel.name);
        }
        EnablePanel(panel, true);
    }

    void ClosePanel(GameObject panel)
    {
        if (enableDebug)
        {
            Debug.LogFormat("Close panel: {0}", panel.name);
        }
        EnablePanel(panel, false);
    }

    bool IsPanelOpened(GameObject panel)
    {
        var item = GetPanelItem(panel);
        if (item == null)
        {
            Debug.LogErrorFormat("Invalid panel item {0}", item);
            return false;
        }

        return item.opened;
    }

    /// <summary>
    /// The opened flag is set before anything else so that a DisablePanel coroutine still running
    /// for this panel sees a reopen and stops.
    /// </summary>
    void EnablePanel(GameObject panel, bool enable)
    {
        panelItemDictionary[panel].opened = enable;
        if (enable)
        {
            panel.SetActive(true);
            // Moving the panel to last sibling puts it above the other panels; ApplySortingOrder
            // then derives sorting orders from this sibling order.
            panel.transform.SetAsLastSibling();
            var animator = panel.GetComponent<Animator>();
            if (animator != null && animator.enabled)
            {
                // The animator is advanced by zero time right after activation, and only then is
                // Open set to true.
                animator.Update(0);
                animator.SetBool("Open", true);
            }
        }
        else
        {
            var animator = panel.GetComponent<Animator>();
            if (animator != null && animator.enabled)
            {
                animator.SetBool("Open", false);
                StartCoroutine(DisablePanel(panel));
            }
            else
            {
                panel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs once per frame until the animator, outside a transition on layer 0, is in a state
    /// tagged Closed; then the panel is deactivated.
    /// </summary>
    IEnumerator DisablePanel(GameObject panel)
    {
        var animator = panel.GetComponent<Animator>();
        var timer = new Timer(maxWaitTime, false);
        var closedStateReached = false;
        while (!closedStateReached)
        {
            timer.Update();

            // A reopen while waiting ends the coroutine and leaves the panel active.
            if (IsPanelOpened(panel))
            {
                if (enableDebug)
                {
                    Debug.Log("Cancel disable panel " + panel + ", panel opened.", panel);
                }
                yield break;
            }

            if (timer.IsEnd)
            {
                panel.SetActive(false);
                yield break;
            }

            if (!animator.IsInTransition(0))
            {
                closedStateReached = animator.GetCurrentAnimatorStateInfo(0).IsTag("Closed");
            }

            yield return new WaitForEndOfFrame();
        }

        if (enableDebug)
        {
            Debug.Log("DisablePanel " + panel, panel);
        }

        panel.SetActive(false);
    }

    /// <summary>
    /// The public open and close methods reapply sorting orders straight away, while the private
    /// overloads leave that to the caller, as DoChangeState does once at its end.
    /// </summary>
    public void OpenPanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogErrorFormat("Invalid panel name {0}", panelName);
            return;
        }
        OpenPanel(panel);
        ApplySortingOrder();
    }

    public void ClosePanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogErrorFormat("Invalid panel name {0}", panelName);
            return;
        }
        ClosePanel(panel);
        ApplySortingOrder();
    }

    public bool IsPanelOpened(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogErrorFormat("Invalid panel name {0}", panelName);
            return false;
        }

        var item = GetPanelItem(panel);
        if (item == null)
        {
            Debug.LogErrorFormat("Invalid panel item {0}", item);
            return false;
        }
        return item.opened;
    }

    public void TogglePanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogError("Invalid panel name " + panelName);
            return;
        }

        // The choice uses activeSelf, not the opened flag; a panel still playing its close
        // animation is active, so this branch closes it again.
        if (panel.activeSelf)
        {
            ClosePanel(panel);
        }
        else
        {
            OpenPanel(panel);
        }

        ApplySortingOrder();
    }

    public bool CheckPanelSupportPhysicExit(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogError("Invalid panel name " + panelName);
            return false;
        }

        var panelItem = panelItemDictionary[panel];
        if (panelItem.menuPanelItem == null)
        {
            return false;
        }
        return panelItem.menuPanelItem.supportPhysicExit;
    }

    /// <summary>
    /// Returns true whenever the panel has a MenuPanelItem, whether or not supportPhysicExit is
    /// set.
    /// </summary>
    public bool TryDoPhysicExit(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogError("Invalid panel name " + panelName);
            return false;
        }

        var panelItem = panelItemDictionary[panel];
        if (panelItem.menuPanelItem == null)
        {
            return false;
        }
        panelItem.menuPanelItem.OnPhysicExit();
        return true;
    }

    public void RestoreMementoState(string stateName)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(stateName, out state))
        {
            Debug.LogWarningFormat("Invalid state name {0}", stateName);
            return;
        }
        state.OnMementoState();
    }

    /// <summary>
    /// replace current state.
    /// </summary>
    public void ChangeState(string stateName)
    {
        string lastState = null;
        if (stateStack.Count > 0)
        {
            lastState = stateStack.Pop();
        }

        stateStack.Push(stateName);

        if (enableDebug)
        {
            Debug.LogFormat("ChangeState: {0} => {1}", lastState, stateName);
        }

        DoChangeState(stateName);
    }

    /// <summary>
    /// Moves the state to the top of the stack if it is already in it, else pushes it to stack, then changes state.
    /// </summary>
    public void PushState(string stateName)
    {
        if (enableDebug)
        {
            Debug.LogFormat("PushState: {0} => {1}", currentState.name, stateName);
        }

        var peekStateName = stateStack.Peek();
        if (stateName != peekStateName)
        {
            ScreenState state;
            if (stateDictionary.TryGetValue(peekStateName, out state) && state.tag == ScreenStateTag.Temporary)
            {
                stateStack.Pop();
            }

            if (stateStack.Contains(stateName))
            {
                // Change the order of the state stack
                stateStack.Remove(stateName);
            }

            stateStack.Push(stateName);
        }

        DoChangeState(stateName);
    }

    public void PopState()
    {
        // At least two entries are needed, so the bottom state is never popped off.
        if (stateStack.Count < 2)
        {
            Debug.LogWarningFormat("Invalid operation. current state stack count {0}", stateStack.Count);
            return;
        }

        string state = stateStack.Pop();
        string targetState = stateStack.Peek();

        if (enableDebug)
        {
            Debug.LogFormat("PopState: {0} => {1}", state, targetState);
        }

        // The new top is entered without being pushed again.
        DoChangeState(targetState);
    }

    public string GetPeekStateName()
    {
        // Returns the empty string, not null, when the stack is empty.
        var stateName = string.Empty;
        if (stateStack.Count > 0)
        {
            stateName = stateStack.Peek();
        }
        return stateName;
    }

    /// <summary>
    /// An unknown name returns before the current state's exit event fires, so the screen stays as
    /// it was.
    /// </summary>
    void DoChangeState(string stateName)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(stateName, out state))
        {
            Debug.LogWarningFormat("Invalid state name {0}", stateName);
            return;
        }

        if (currentState != null)
        {
            currentState.OnExitState();
        }
        currentState = state;
        // The enter event fires before the state's panels are opened.
        currentState.OnEnterState();

        // The open list is captured before any panels are opened, so panels opened below are not
        // in it and are not closed again by the next loop. Panels that are mid-close have opened
        // false, so they are not in the list and get reopened.
        RefreshOpenList();

        foreach (var panel in state.panels)
        {
            var item = GetPanelItem(panel);
            if (!openList.Contains(item))
            {
                OpenPanel(panel);
            }
        }

        foreach (var item in openList)
        {
            if (!state.panels.Contains(item.panel))
            {
                ClosePanel(item.panel);
            }
        }

        // Raising every panel of the state in list order makes the last listed panel the topmost,
        // including panels that were already open.
        foreach (var panel in currentState.panels)
        {
            panel.transform.SetAsLastSibling();
        }

        ApplySortingOrder();
    }

    public StateMemento GetStateMemento()
    {
        var data = new StateMemento();
        // The stack's backing list is copied first so that reversing it does not reorder the live
        // stack; the result lists the top state first.
        var list = new List<string>(stateStack.ToList());
        list.Reverse();
        data.stateList = list;
        return data;
    }

    /// <summary>
    /// Pushes in list order, so the last entry of stateList ends on top. ChangeState then pops and
    /// pushes that same name, leaving the stack unchanged while entering the state.
    /// </summary>
    public void SetStateStackMemento(StateMemento memento)
    {
        stateStack.Clear();
        foreach (var state in memento.stateList)
        {
            stateStack.Push(state);
        }
        ChangeState(stateStack.Peek());
    }

    public void RegisterStateEvent(string name, System.Action enter, System.Action exit)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(name, out state))
        {
            Debug.LogErrorFormat("Unknown panel state {0}", name);
            return;
        }
        // Each registration adds the handler once more, so registering the same handler twice
        // makes it run twice.
        state.EnterState += enter;
        state.ExitState += exit;
    }

    public void UnregisterStateEvent(string name, System.Action enter, System.Action exit)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(name, out state))
        {
            Debug.LogErrorFormat("Unknown panel state {0}", name);
            return;
        }
        state.EnterState -= enter;
        state.ExitState -= exit;
    }

    public void RegisterMementoStateEvent(string name, System.Action memento)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(name, out state))
        {
            Debug.LogErrorFormat("Unknown panel state {0}", name);
            return;
        }
        state.MementoState += memento;
    }

    public void UnregisterMementoStateEvent(string name, System.Action memento)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(name, out state))
        {
            Debug.LogErrorFormat("Unknown panel state {0}", name);
            return;
        }
        state.MementoState -= memento;
    }

    /// <summary>
    /// Returns true when the back action was handled. It needs more than one stack entry and a top
    /// state that lists at least one panel with supportPhysicExit.
    /// </summary>
    private bool PhysicExitCurrentMenu()
    {
        if (stateStack.Count <= 1)
        {
            return false;
        }

        var peekState = stateStack.Peek();
        ScreenState state;
        if (!stateDictionary.TryGetValue(peekState, out state))
        {
            Debug.LogWarningFormat("Invalid state name {0}", peekState);
            return false;
        }

        var isFind = false;
        foreach (var panel in state.panels)
        {
            var panelItem = GetPanelItem(panel);
            if (panelItem.menuPanelItem == null)
            {
                continue;
            }

            if (panelItem.menuPanelItem.supportPhysicExit)
            {
                isFind = true;
                break;
            }
        }

        if (!isFind)
        {
            return false;
        }

        MenuPanelItem menuPanelItem = null;
        // openList is sorted by ascending sibling index, so it is searched from its end to find the
        // topmost such open panel.
        for (var i = openList.Count - 1; i >= 0; i--)
        {
            var openItem = openList[i];
            if (openItem.menuPanelItem == null)
            {
                continue;
            }

            if (openItem.menuPanelItem.supportPhysicExit)
            {
                menuPanelItem = openItem.menuPanelItem;
                break;
            }
        }

        if (menuPanelItem != null)
        {
            menuPanelItem.OnPhysicExit();
        }
        else
        {
            // With no open panel able to handle the exit itself, the back action goes back one
            // state in the history.
            PopState();
        }

        return true;
    }

    public GameObject GetPanel(string name)
    {
        GameObject panel = null;
        panelNameDictionary.TryGetValue(name, out panel);
        return panel;
    }

    public PanelItem GetPanelItem(GameObject panel)
    {
        PanelItem item = null;
        panelItemDictionary.TryGetValue(panel, out item);
        return item;
    }

    /// <summary>
    /// Example with panelOrderStep 10 and three open panels, where the middle one has no sorting
    /// group: the outer two get 0 and 10, because index only advances for panels that have a group.
    /// </summary>
    public void ApplySortingOrder()
    {
        RefreshOpenList();

        var index = 0;
        foreach (var item in openList)
        {
            if (item.sortingGroup == null)
            {
                continue;
            }

            item.sortingGroup.ApplySortingOrder(index * panelOrderStep);

            index++;
        }
    }

    /// <summary>
    /// Rebuilds the list from the opened flags, bottom-most sibling first.
    /// </summary>
    void RefreshOpenList()
    {
        openList.Clear();

        foreach (var item in panelItemDictionary.Values)
        {
            if (item.opened)
            {
                openList.Add(item);
            }
        }

        openList.Sort(delegate(PanelItem lhs, PanelItem rhs)
        {
            return lhs.siblingIndex.CompareTo(rhs.siblingIndex);
        });
    }

    /// <summary>
    /// Message boxes take priority: any result other than NoMessageBox returns false and leaves the
    /// menus untouched.
    /// </summary>
    public bool OnExecutePhysicExit()
    {
        if (MessageBoxManager.Instance.PhysicExitCurrentMessageBox() != MessageBoxExitResult.NoMessageBox)
        {
            return false;
        }

        return PhysicExitCurrentMenu();
    }
}
