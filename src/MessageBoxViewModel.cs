/*
 * Holds the bindable text fields and the Yes/No commands for one message box panel. Every setter
 * goes through the base class's SetProperty. The commands report the user's choice to
 * ClosingCallback together with owner, which MessageBoxManager sets to the box's MessageBoxItem
 * and wires to its own closing handler.
 */
using System;
using Gravity.DataBinding;
using UnityEngine;

public class MessageBoxViewModel : BindableObject
{
    public Action<object, MessageBoxResult> ClosingCallback;
    /// <summary>
    /// Optional gate for Yes: the Yes command's can-execute check returns true when this is null,
    /// and otherwise returns this function's result.
    /// </summary>
    public System.Func<bool> VerifyConfirm;
    public object owner;
    string noText;
    string yesText;
    string titleText;
    string messageText;
    string iconName;
    string frameBgName;
    string iconBgName;
    string iconObjectName;
    string iconObjectDesc;
    string level;
    string count;
    int clickYesButton;

    string audioName = "Comfirm";

    public int ClickYesButton
    {
        get { return clickYesButton; }
        set { SetProperty(ref clickYesButton, value); }
    }

    public string NoText
    {
        get { return noText; }
        set { SetProperty(ref noText, value); }
    }

    public string YesText
    {
        get { return yesText; }
        set { SetProperty(ref yesText, value); }
    }

    public string TitleText
    {
        get { return titleText; }
        set { SetProperty(ref titleText, value); }
    }

    public string MessageText
    {
        get { return messageText; }
        set { SetProperty(ref messageText, value); }
    }

    public string FrameBgName
    {
        get { return frameBgName; }
        set { SetProperty(ref frameBgName, value); }
    }

    public string IconBgName
    {
        get { return iconBgName; }
        set { SetProperty(ref iconBgName, value); }
    }

    public string IconName
    {
        get { return iconName; }
        set { SetProperty(ref iconName, value); }
    }

    public string IconObjectName
    {
        get { return iconObjectName; }
        set { SetProperty(ref iconObjectName, value); }
    }

    public string IconObjectDesc
    {
        get { return iconObjectDesc; }
        set { SetProperty(ref iconObjectDesc, value); }
    }

    public string Level
    {
        get { return level; }
        set { SetProperty(ref level, value); }
    }

    public string Count
    {
        get { return count; }
        set { SetProperty(ref count, value); }
    }

    ICommand noCommand;
    ICommand yesCommand;

    public ICommand NoCommand
    {
        get { return noCommand; }
        private set { SetProperty(ref noCommand, value); }
    }

    public ICommand YesCommand
    {
        get { return yesCommand; }
        private set { SetProperty(ref yesCommand, value); }
    }

    public MessageBoxViewModel()
    {
        // No has no can-execute check. Yes defers to VerifyIsCanClick, which reads VerifyConfirm
        // each time it is called, so assigning VerifyConfirm later in Open still takes effect.
        NoCommand = new RelayCommand(ClickNo, null);
        YesCommand = new RelayCommand(ClickYes, VerifyIsCanClick);
    }

    bool VerifyIsCanClick()
    {
        return VerifyConfirm == null || VerifyConfirm();
    }

    public void ClickYes()
    {
        // The counter pulses: it goes up by one and then back to 0, so each click makes two
        // property changes and leaves the value at 0 afterward.
        ClickYesButton += 1;
        ClickYesButton = 0;
        PlayConfirmAudio();
        if (ClosingCallback != null)
        {
            // Passes owner back so the manager knows which box was answered.
            ClosingCallback(owner, MessageBoxResult.Yes);
        }
    }

    public void ClickNo()
    {
        PlayExitAudio();
        if (ClosingCallback != null)
        {
             ClosingCallback(owner, MessageBoxResult.No);
        }
    }

    private void PlayExitAudio()
    {
    }

    private void PlayConfirmAudio()
    {
    }
}
