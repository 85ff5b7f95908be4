/*
 * Platform service contract for in-app purchases, restoring purchases, rating the game, showing
 * the forum, recording, localized prices and exiting. Setup receives the product list and an
 * IServiceProviderListener. Purchase, restore, record and exit calls return void, and the listener
 * has matching callbacks that take the PurchaseArgs or a success flag.
 */
using System;

namespace Gravity.Platform
{
    public interface IServiceProvider
    {
        bool IsReady { get; }

        void Setup(IServiceProviderListener listener, ProductDataCollection products);

        void Purchase(PurchaseArgs args);

        void RestorePurchases();

        void RateGame();

        void ShowForum();

        void StartRecord();

        void StopRecording();

        string GetLocalizedPriceString(string productID);

        string GetLocalizedCurrencyCode(string productID);

        decimal GetLocalizedPrice(string productID);

        void ExitGame();
    }

    public interface IServiceProviderListener
    {
        void OnInitialized();
        void OnPurchaseFailed(PurchaseArgs args, string error);
        void OnPurchaseSucceeded(PurchaseArgs args);
        void OnRestoreProductItem(PurchaseArgs args);
        void OnStartRecord(bool success);
        void OnStopRecord(bool success);
        void OnGameExit(bool isExit);
        void OnShowGameExit();
    }
}
