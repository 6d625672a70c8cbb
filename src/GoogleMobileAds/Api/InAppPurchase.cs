/*
 * Contracts for in-app purchase handling: a custom purchase exposes its product ID and reports its
 * outcome with a PurchaseResolutionType, a custom processor receives such purchases, and a default
 * processor checks SKUs, supplies an Android public key and takes completed results that offer
 * FinishPurchase.
 */
namespace GoogleMobileAds.Api
{
	public interface ICustomInAppPurchase
	{
		string ProductId
		{
			get;
		}

		void RecordResolution(PurchaseResolutionType resolution);
	}

	public interface ICustomInAppPurchaseProcessor
	{
		void ProcessInAppPurchase(ICustomInAppPurchase purchase);
	}

	public interface IDefaultInAppPurchaseProcessor
	{
		void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

		bool IsValidPurchase(string sku);

		string AndroidPublicKey
		{
			get;
		}
	}

	public interface IInAppPurchaseResult
	{
		string ProductId
		{
			get;
		}

		void FinishPurchase();
	}

	public enum PurchaseResolutionType
	{
		Failure = 0,
		Success = 1,
		Cancelled = 2,
		InvalidProduct = 3
	}
}
