using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using Gravity;
using Gravity.DataBinding;
using Gravity.DontDance;

public class AdvertisementViewModel : BindableMonoBehaviour
{
    [SerializeField]
    private float waitingTime = 50f;

    private GameStateManager gsm = null;

    private IEnumerator timeoutTask = null;

    private const string BindingName = "AdvertisementViewModel";

    private Timer timer;

    private static AdvertisementViewModel instance = null;
    public static AdvertisementViewModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AdvertisementViewModel>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        timeoutTask = null;
        gsm = GameStateManager.Instance;
        timer = new Timer(1);
        
        LoadData();
        BindUtility.AddSource(this, BindingName);
        ClientService.Instance.ReplyViewAdEvent += OnReplyViewAdEvent;
        ClientService.Instance.ReplyGetViewAdCountDownEvent += OnReplyGetViewAdCountDownEvent;
        ClientService.Instance.ServerService.GetViewAdCountDown();
    }

    private void OnDestroy()
    {
        BindUtility.RemoveSource(this);
        foreach (var item in gsm.AdItemModelDic.Values)
        {
            item.ClaimCommand = null;
        }
        ClientService.Instance.ReplyViewAdEvent -= OnReplyViewAdEvent;
        ClientService.Instance.ReplyGetViewAdCountDownEvent -= OnReplyGetViewAdCountDownEvent;
        ResumeGameAudio();

        if (timeoutTask != null)
        {
            TimeService.Instance.StopTask(timeoutTask);
            timeoutTask = null;
        }

        instance = null;
    }

    private void Update()
    {
        if (ClientService.Instance.ServerService == null)
        {
            return;
        }

        timer.Update();
        if (timer.IsEnd)
        {
            timer.Reset();
            ClientService.Instance.ServerService.GetViewAdCountDown();
        }
    }


    private void OnReplyGetViewAdCountDownEvent()
    {
        foreach (var item in gsm.AdItemModelDic.Values)
        {
            if (item.NestData.EnableCountdown && item.IsCountDown)
            {
                TimeSpan timeSpan = GameDataSet.Instance.GetAdvertisementItemData(item.Category).CountDown - (TimeUtility.Now() - item.NestState.StartTime);

                item.CountDownFormat = new StringBuilder().AppendFormat("{0:D2}:{1:D2}:{2:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds).ToString();
            }
        }
    }

    private void LoadData()//gsm数据进入viewModel进行操作
    {

        foreach (var item in gsm.AdItemModelDic.Values)
        {
            var curItem = item;
            item.ClaimCommand = new RelayCommand(() => ViewAd(curItem.NestData.Category), () => curItem.CanViewAd);
        }
    }
    private void ViewAd(AdCategory category)
    {        
        ClientService.Instance.ServerService.ViewAd(category);
        var data = GameDataSet.Instance.GetAdvertisementItemData(category);

        if (data.ItemAdsType == AdsType.NativeAd || data.ItemAdsType == AdsType.BannerAds)
        {
            return;
        }

        Instance.MuteGameAudio();
        StartTimeout();
    }
    public static void PlayAd(AdCategory category)
    {
        if (instance == null)
        {
            return;
        }
        instance.ViewAd(category);
    }
    private void OnReplyViewAdEvent(ViewAdResult result, ViewAdReplyMessage replyMsg)
    {
        var data = GameDataSet.Instance.GetAdvertisementItemData(replyMsg.Category);

        if (data.ItemAdsType == AdsType.NativeAd || data.ItemAdsType == AdsType.BannerAds)
        {
            return;
        }


        StopTimeout();

        if (result == ViewAdResult.NotReady)
        {
            return;
        }
        else if (result == ViewAdResult.NetworkNotReachable)
        {
            return;
        }
        else if (result == ViewAdResult.Finished)
        {
            ViewAdMissionSuccess(replyMsg.Category);
        }
    }
    private void ViewAdMissionSuccess(AdCategory category)
    {
        if (category == AdCategory.FreeDiamond)
        {
        }

#if !UNITY_EDITOR
        if (Screen.orientation != ScreenOrientation.Portrait) 
        {
			Screen.orientation = ScreenOrientation.Portrait;
		}
#endif
    }

    private void StartTimeout()
    {
        if (timeoutTask != null)
        {
            return;
        }
        var msgbox = MessageBoxManager.Instance;
        if (msgbox != null && msgbox.GetMessageBoxItem("MaskMessagebox") != null)
            msgbox.Open("MaskMessagebox", new MessageBoxManager.MessageBoxArgs());
        timeoutTask = TimeService.Instance.CreateScheduledAction(WaitTimeoutShowVideoAd, TimeSpan.FromSeconds(waitingTime));
        TimeService.Instance.StartTask(timeoutTask);
    }

    private void WaitTimeoutShowVideoAd()
    {
        var msgbox = MessageBoxManager.Instance;
        if (MessageBoxManager.Instance.CurrentOpenMSG == "MaskMessagebox" && msgbox != null && msgbox.GetMessageBoxItem("MaskMessagebox") != null)
            msgbox.Close("MaskMessagebox", true);
        if (timeoutTask != null)
        {
            TimeService.Instance.StopTask(timeoutTask);
            timeoutTask = null;
        }
        ResumeGameAudio();
    }

    private void StopTimeout()
    {
        var msgbox = MessageBoxManager.Instance;
        if (MessageBoxManager.Instance.CurrentOpenMSG == "MaskMessagebox" && msgbox != null && msgbox.GetMessageBoxItem("MaskMessagebox") != null)
            MessageBoxManager.Instance.Close("MaskMessagebox", true);
        ResumeGameAudio();
        if (timeoutTask != null)
        {
            TimeService.Instance.StopTask(timeoutTask);
            timeoutTask = null;
        }
    }

    public void MuteGameAudio()
    {
    }

    private void ResumeGameAudio()
    {
    }

    private void ShowViewAdResultTip(string str)
    {
        if (ToastController.Instance != null)
        {
            ToastController.Instance.Show(str);
        }
    }
}
