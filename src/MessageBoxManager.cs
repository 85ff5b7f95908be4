/*
 * Manages a fixed set of message box panels, each a scene object paired with its own
 * MessageBoxViewModel and looked up by the object's name. Open fills the view model from
 * MessageBoxArgs, shows the panel through ScreenManagerEx and pushes the name onto a stack. Close
 * fires any pending Cancel callback, hides the panel and pops the name when it is on top. Boxes
 * can also be queued with PendingOpen: Update opens the entry with the lowest priority value when
 * no queued box is showing, and ClosePending frees that slot. Yes and No clicks come back through
 * ClosingMessageBox, which closes the box before running the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gravity.DataBinding;
using UnityEngine;

public class MessageBoxManager : MonoBehaviour
{
    /// <summary>
    /// Runtime state for one panel: the view model bound to it, and the result callback from the
    /// last Open that passed args, cleared once it has fired.
    /// </summary>
    public class MessageBoxItem
    {
        public GameObject panel;
        public MessageBoxViewModel viewModel;
        public Action<MessageBoxResult> resultCallback;
        internal event Action OpenState; //notify window state upon open and close
        internal event Action CloseState;
        /// <summary>
        /// Raises the listeners added through RegisterStateEvent; Open calls this before the panel
        /// is shown.
        /// </summary>
        public void OnOpenState()
        {
            if (OpenState != null)
            {
                OpenState();
            }
        }
        public void OnCloseState()
        {
            if (CloseState != null)
            {
                CloseState();
            }
        }
    }

    public class MessageBoxArgs
    {
        public string noText;
        public string yesText;
        public string titleText;
        public string messageText;
        public string frameBgName;
        public string iconBgName;
        public string iconName;
        public string level;
        public string count;
        public string iconObjectName;
        public string iconObjectDesc;
        public Action<MessageBoxResult> resultCallback;
        public System.Func<bool> VerifyConfirm;
    }

    /// <summary>
    /// A queued request. CompareTo orders by priority only, so after Sort the smallest value comes
    /// first.
    /// </summary>
    public class MessageBoxPendingItem : System.IComparable
    {
        public string messageBoxName;
        public MessageBoxArgs args;
        public int priority;

        public MessageBoxPendingItem(string name, MessageBoxArgs args)
        {
            messageBoxName = name;
            this.args = args;
            this.priority = 0;
        }

        public MessageBoxPendingItem(string name, MessageBoxArgs args, int priority)
        {
            messageBoxName = name;
            this.args = args;
            this.priority = priority;
        }

        /// <summary>
        /// Example: priorities 2, 0 and 5 sort as 0, 2, 5, and Update opens the priority-0 box.
        /// Equal priorities compare as 0, and List.Sort does not keep their insertion order.
        /// </summary>
        public int CompareTo(object obj)
        {
            MessageBoxPendingItem other = obj as MessageBoxPendingItem;
            if (this.priority < other.priority)
            {
                return -1;
            }
            else if (this.priority > other.priority)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    public bool pasue;
    public GameObject[] messageBoxList;
    List<MessageBoxPendingItem> messageBoxPendingList;
    /// <summary>
    /// The queued box now showing; while it is set, Update opens no other queued box.
    /// </summary>
    MessageBoxPendingItem curPendingMsgBoxItem;
    Dictionary<string, MessageBoxItem> nameDictionary;
    /// <summary>
    /// Names in the order they were opened. The top is the box that CloseCurrentMessagebox and
    /// PhysicExitCurrentMessageBox act on.
    /// </summary>
    Stack<string> msgboxNameStack;
    private string currentOpenMSG;

    public string CurrentOpenMSG
    {
        get
        {
            return currentOpenMSG;
        }
    }

    public Stack<string> MsgboxNameStack
    {
        get
        {
            return msgboxNameStack;
        }
    }

    private static MessageBoxManager instance;
    public static MessageBoxManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(MessageBoxManager)) as MessageBoxManager;
                if (!instance)
                {
                    Debug.Log("Can not find MessageBoxManager instance");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Clears the static reference so that Instance searches the scene again on its next use.
    /// </summary>
    void OnDisable()
    {
        instance = null;
    }

    void Awake()
    {
        instance = this;

        messageBoxPendingList = new List<MessageBoxPendingItem>();
        msgboxNameStack = new Stack<string>();
        // Panels start hidden. The dictionary below is keyed by object name, so panel names must
        // be unique, because Dictionary.Add throws on a duplicate key.
        foreach (GameObject item in messageBoxList)
        {
            item.SetActive(false);
        }

        nameDictionary = new Dictionary<string, MessageBoxItem>();
        foreach (GameObject item in messageBoxList)
        {
            MessageBoxItem messageBoxItem = new MessageBoxItem();
            messageBoxItem.panel = item;
            messageBoxItem.viewModel = new MessageBoxViewModel();
            nameDictionary.Add(item.name, messageBoxItem);
        }
    }

    private void Start()
    {
        // Uses the dictionary built in Awake to give each view model to its panel's data context
        // and to route its Yes/No results to ClosingMessageBox. The loop stops at the first panel
        // without a context, and the panels after it are not wired.
        foreach (GameObject item in messageBoxList)
        {
            MessageBoxItem messageBoxItem = nameDictionary[item.name];
            IDataContext context = item.GetComponent<IDataContext>();
            if (context == null)
            {
                Debug.LogError("MessageBox need data context");
                return;
            }
            context.Source = messageBoxItem.viewModel;
            messageBoxItem.viewModel.ClosingCallback = ClosingMessageBox;
            messageBoxItem.viewModel.owner = messageBoxItem;
        }
    }

    void OnDestroy()
    {

    }

    private void Update()
    {
        if (pasue)
        {
            return;
        }
        if (messageBoxPendingList == null || messageBoxPendingList.Count < 1)
        {
            return;
        }
        if (curPendingMsgBoxItem != null)
        {
            return;
        }
        // Sorting each time the slot frees lets entries added in any order open by priority. The
        // chosen entry stays in the list until ClosePending removes it.
        messageBoxPendingList.Sort();
        curPendingMsgBoxItem = messageBoxPendingList[0];
        Open(curPendingMsgBoxItem.messageBoxName, curPendingMsgBoxItem.args);
    }

    void ClosingMessageBox(object owner, MessageBoxResult result)
    {
        // owner is the MessageBoxItem that Start placed on the view model.
        MessageBoxItem boxItem = owner as MessageBoxItem;
        if (boxItem.resultCallback == null)
        {
            ClosePending(boxItem.panel.name, false);
            return;
        }

        // The callback is cleared before closing so that a later Close cannot fire it again with
        // Cancel. It runs only after the box is closed and popped, so it can open another box.
        Action<MessageBoxResult> resultCallback = boxItem.resultCallback;
        boxItem.resultCallback = null;
        ClosePending(boxItem.panel.name, false);
        resultCallback(result);
    }

    bool CheckMessageBoxSupportPhysicExit(string messageBoxName)
    {
        MessageBoxItem item = GetMessageBoxItem(messageBoxName);
        if (item == null)
        {
            Debug.LogError("Invalid message box name " + messageBoxName);
            return false;
        }
        // The panel's name is the same string as the dictionary key from Awake.
        return ScreenManagerEx.Instance.CheckPanelSupportPhysicExit(item.panel.name);
    }

    bool TryDoPhysicExit(string messageBoxName)
    {
        MessageBoxItem item = GetMessageBoxItem(messageBoxName);
        if (item == null)
        {
            Debug.LogError("Invalid message box name " + messageBoxName);
            return false;
        }
        return ScreenManagerEx.Instance.TryDoPhysicExit(item.panel.name);
    }

    public MessageBoxItem GetMessageBoxItem(string name)
    {
        MessageBoxItem item;
        // Returns null for an unknown name, and callers log an error and stop.
        nameDictionary.TryGetValue(name, out item);
        return item;
    }

    public void ClearPendingOpen()
    {
        if (messageBoxPendingList != null)
        {
            messageBoxPendingList.Clear();
        }
    }

    public void PendingOpen(string messageBoxName, MessageBoxArgs args, int priority = 0)
    {
        if (string.IsNullOrEmpty(messageBoxName))
        {
            return;
        }
        // Nothing opens here; Update opens the box in a later frame, once no other queued box is
        // showing.
        messageBoxPendingList.Add(new MessageBoxPendingItem(messageBoxName, args, priority));
    }

    public void Open(string messageBoxName, MessageBoxArgs args = null)
    { 
        MessageBoxItem msgBoxItem = GetMessageBoxItem(messageBoxName);
        if (msgBoxItem == null)
        {
            Debug.LogError("Invalid message box name " + messageBoxName);
            return;
        }

        // With null args, the view model keeps its previous text and any callback that has not
        // been cleared yet.
        if (args != null)
        {
            msgBoxItem.resultCallback = args.resultCallback;
            MessageBoxViewModel viewModel = msgBoxItem.viewModel;
            viewModel.TitleText = args.titleText;
            viewModel.MessageText = args.messageText;
            viewModel.YesText = args.yesText;
            viewModel.NoText = args.noText;
            viewModel.FrameBgName = args.frameBgName;
            viewModel.IconBgName = args.iconBgName;
            viewModel.IconName = args.iconName;
            viewModel.Level = args.level;
            viewModel.Count = args.count;
            viewModel.IconObjectName = args.iconObjectName;
            viewModel.IconObjectDesc = args.iconObjectDesc;
            viewModel.VerifyConfirm = args.VerifyConfirm;
        }

        currentOpenMSG = messageBoxName;
        msgBoxItem.OnOpenState();
        ScreenManagerEx.Instance.OpenPanel(msgBoxItem.panel.name);
        msgboxNameStack.Push(messageBoxName);
    }

    public void Close(string messageBoxName, bool isCallback = true)
    {
        MessageBoxItem msgBoxItem = GetMessageBoxItem(messageBoxName);
        if (msgBoxItem == null)
        {
            Debug.LogError("Invalid message box name " + messageBoxName);
            return;
        }

        // Closing with isCallback reports Cancel to the caller once and then clears the callback.
        if (isCallback && msgBoxItem.resultCallback != null)
        {
            msgBoxItem.resultCallback(MessageBoxResult.Cancel);
            msgBoxItem.resultCallback = null;
        }

        msgBoxItem.OnCloseState();
        currentOpenMSG = string.Empty;
        ScreenManagerEx.Instance.ClosePanel(msgBoxItem.panel.name);

        // The name is popped only when it is on top. A box closed out of order stays in the stack,
        // and only a warning is logged.
        if (msgboxNameStack.Count == 0)
        {
            return;
        }
        if (msgboxNameStack.Peek() == messageBoxName)
        {
            msgboxNameStack.Pop();
            return;
        }
        Debug.LogWarning("The message box is not on the top of the stack :" + messageBoxName);
    }

    public void ClosePending(string messageBoxName, bool isCallback = true)
    {
        Close(messageBoxName, isCallback);
        // Only the queued box that is showing frees the queue slot; closing any other name just
        // closes it.
        if (curPendingMsgBoxItem == null || curPendingMsgBoxItem.messageBoxName != messageBoxName)
        {
            return;
        }
        if (messageBoxPendingList != null && messageBoxPendingList.Count > 0)
        {
            messageBoxPendingList.Remove(curPendingMsgBoxItem);
        }
        curPendingMsgBoxItem = null;
    }

    public void CloseCurrentMessagebox(bool isCallback = true)
    {
        if (msgboxNameStack.Count == 0)
        {
            return;
        }
        // A queued box that is showing takes precedence over the stack top.
        if (curPendingMsgBoxItem != null)
        {
            ClosePending(curPendingMsgBoxItem.messageBoxName, isCallback);
            return;
        }
        Close(msgboxNameStack.Peek(), isCallback);
    }

    /// <summary>
    /// Decides what a back press does to the top box. The result is NoMessageBox when none is open
    /// and IgnoreExit when ScreenManagerEx reports that the panel does not support a physical exit.
    /// Otherwise it is Success, either because ScreenManagerEx handled the exit or because the box
    /// was closed with a Cancel callback.
    /// </summary>
    public MessageBoxExitResult PhysicExitCurrentMessageBox()
    {
        if (msgboxNameStack.Count == 0)
        {
            return MessageBoxExitResult.NoMessageBox;
        }
        if (curPendingMsgBoxItem != null)
        {
            if (!CheckMessageBoxSupportPhysicExit(curPendingMsgBoxItem.messageBoxName))
            {
                return MessageBoxExitResult.IgnoreExit;
            }
            if (TryDoPhysicExit(curPendingMsgBoxItem.messageBoxName))
            {
                return MessageBoxExitResult.Success;
            }
            // When no exit handler takes it, the queued box is closed through ClosePending so the
            // queue slot is freed.
            ClosePending(curPendingMsgBoxItem.messageBoxName);
            return MessageBoxExitResult.Success;
        }
        string boxName = msgboxNameStack.Peek();
        if (!CheckMessageBoxSupportPhysicExit(boxName))
        {
            return MessageBoxExitResult.IgnoreExit;
        }
        if (TryDoPhysicExit(boxName))
        {
            return MessageBoxExitResult.Success;
        }
        Close(boxName);
        return MessageBoxExitResult.Success;
    }

    /// <summary>
    /// Listeners are attached to the box's MessageBoxItem and fire on every later Open and Close of
    /// that name. Remove them through UnregisterStateEvent, passing the same delegates.
    /// </summary>
    public void RegisterStateEvent(string name, Action open, Action close)
    {
        MessageBoxItem item;
        if (!nameDictionary.TryGetValue(name, out item))
        {
            Debug.LogError("Unknown panel state " + name);
            return;
        }
        item.OpenState += open;
        item.CloseState += close;
    }

    public void UnregisterStateEvent(string name, Action open, Action close)
    {
        MessageBoxItem item;
        if (!nameDictionary.TryGetValue(name, out item))
        {
            Debug.LogError("Unknown panel state " + name);
            return;
        }
        item.OpenState -= open;
        item.CloseState -= close;
    }
}
