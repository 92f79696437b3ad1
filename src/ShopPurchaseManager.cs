/*
 * Connects the game to Unity IAP. The constructor registers every consumable product and starts
 * asynchronous initialisation, and the store hands back its controller through OnInitialized.
 * Until then, price lookups return nothing and purchase requests are ignored. A completed purchase
 * arrives in ProcessPurchase, which digs the purchase token out of the nested receipt JSON and
 * passes it to Shop.VerifyWithServerInAppProduct. Granting the product waits for that server
 * check.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Purchasing;
using System.Text.RegularExpressions;

namespace cyberio
{
    //Based off info in http://docs.unity3d.com/Documentation/Manual/UnityIAP.html
    public class ShopPurchaseManager : UnityEngine.Purchasing.IStoreListener
    {

        /// <summary>
        /// Each product is Consumable and uses the same id for GooglePlay and MacAppStore; the ids
        /// must match the cases in Shop.GivePurchasedProduct to grant anything.
        /// </summary>
        public ShopPurchaseManager()
        {
            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            //android play

			builder.AddProduct("cyberio_bundle_1",     ProductType.Consumable, new IDs { { "cyberio_bundle_1", "GooglePlay" }, { "cyberio_bundle_1", "MacAppStore" } });
			builder.AddProduct("cyberio_bundle_2",     ProductType.Consumable, new IDs { { "cyberio_bundle_2", "GooglePlay" }, { "cyberio_bundle_2", "MacAppStore" } });
			builder.AddProduct("cyberio_bundle_3",     ProductType.Consumable, new IDs { { "cyberio_bundle_3", "GooglePlay" }, { "cyberio_bundle_3", "MacAppStore" } });
			builder.AddProduct("cyberio_bundle_4",     ProductType.Consumable, new IDs { { "cyberio_bundle_4", "GooglePlay" }, { "cyberio_bundle_4", "MacAppStore" } });

			builder.AddProduct("cyberio_credits_1_0",     ProductType.Consumable, new IDs { { "cyberio_credits_1_0", "GooglePlay" }, { "cyberio_credits_1_0", "MacAppStore" } });
			builder.AddProduct("cyberio_credits_1",     ProductType.Consumable, new IDs { { "cyberio_credits_1", "GooglePlay" }, { "cyberio_credits_1", "MacAppStore" } });
			builder.AddProduct("cyberio_credits_2",     ProductType.Consumable, new IDs { { "cyberio_credits_2", "GooglePlay" }, { "cyberio_credits_2", "MacAppStore" } });
			builder.AddProduct("cyberio_credits_3",     ProductType.Consumable, new IDs { { "cyberio_credits_3", "GooglePlay" }, { "cyberio_credits_3", "MacAppStore" } });
			builder.AddProduct("cyberio_credits_4",     ProductType.Consumable, new IDs { { "cyberio_credits_4", "GooglePlay" }, { "cyberio_credits_4", "MacAppStore" } });
			builder.AddProduct("cyberio_credits_5",     ProductType.Consumable, new IDs { { "cyberio_credits_5", "GooglePlay" }, { "cyberio_credits_5", "MacAppStore" } });
			builder.AddProduct("cyberio_credits_6",     ProductType.Consumable, new IDs { { "cyberio_credits_6", "GooglePlay" }, { "cyberio_credits_6", "MacAppStore" } });

            builder.AddProduct("sm_int_entry_fee", ProductType.Consumable, new IDs { { "sm_int_entry_fee", "GooglePlay" }, { "sm_int_entry_fee", "MacAppStore" } });

            builder.AddProduct("sm_int_7_day_pass", ProductType.Consumable, new IDs { { "sm_int_7_day_pass", "GooglePlay" }, { "sm_int_7_day_pass", "MacAppStore" } });

            builder.AddProduct("sm_int_30_day_pass", ProductType.Consumable, new IDs { { "sm_int_30_day_pass", "GooglePlay" }, { "sm_int_30_day_pass", "MacAppStore" } });
            
			builder.AddProduct("cyberio_vip",     ProductType.Consumable, new IDs { { "cyberio_vip", "GooglePlay" }, { "cyberio_vip", "MacAppStore" } });

            // Initialisation finishes later through OnInitialized or OnInitializeFailed, not
            // before the constructor returns.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Null until OnInitialized runs; GetShopPrices and PurchaseInAppProduct check it before
        /// use.
        /// </summary>
        private IStoreController controller;
        private IExtensionProvider extensions;
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            //Initialise the Store
            this.controller = controller;
            this.extensions = extensions;
        }


        public Dictionary<string, string> GetShopPrices() {
            Dictionary<string, string> shopPricesData = new Dictionary<string, string>();

            if (controller != null)
            {
                foreach (var product in controller.products.all)
                {
                    // Keys come from the registered product ids; the values are store-formatted
                    // price strings.
                    shopPricesData.Add(product.definition.id, product.metadata.localizedPriceString);
                }
            }
            return shopPricesData;
        }
        
        // Called when Unity IAP encounters an unrecoverable initialization error.
        //
        // Note that this will not be called if Internet is unavailable; Unity IAP
        // will attempt initialization until it becomes available.
        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }


        // we have another interface callback ProcessPurchase which is suppose to be a reliable way to gauge a confirmed purchase
        // we dont really need it - our server checks for valid receipts just as Android does.
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            try {
                // The receipt is JSON whose "Payload" field holds an escaped JSON string, which
                // holds a "json" string, which holds the purchaseToken.
                JSONNode androidWrapper = JSON.Parse(e.purchasedProduct.receipt);

                // SimpleJSON's ToString returns the value as quoted, escaped JSON text, so it is
                // unescaped and stripped of quotes before the next parse.
                string payloadRaw = androidWrapper["Payload"].ToString();

                payloadRaw = Regex.Unescape( payloadRaw );
                payloadRaw = payloadRaw.Trim(new char[] { '"' });

                JSONNode payloadWrapper = JSON.Parse(payloadRaw);

                string jsonRaw = payloadWrapper["json"].ToString();

                jsonRaw = jsonRaw.Trim(new char[] { '"' });

                JSONNode jsonWrapper = JSON.Parse(jsonRaw);

                // The token is quoted in the same way and is trimmed before it is sent.
                string verifyToken = jsonWrapper["purchaseToken"].ToString();

                verifyToken = verifyToken.Trim(new char[] { '"' });

                // Only sends the product and token for checking; the grant happens in Shop's
                // callback if the server verifies it.
                Shop.VerifyWithServerInAppProduct(e.purchasedProduct, verifyToken);
            } catch (Exception) {
            }

            // Complete is returned even when parsing throws, so the store finishes the purchase;
            // in that case no server check is sent.
            return PurchaseProcessingResult.Complete;
        }

        // Called if the user cancels the purchase with no error
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
        }

        //Events

        // Buy product via in app purchase
        public void PurchaseInAppProduct(string productId)
        {
            if (controller != null)
            {
                // Before initialisation the call is skipped with no feedback to the player.
                controller.InitiatePurchase(productId);
            }
        }

    }
}
