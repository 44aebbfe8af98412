// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and the tangle classes
// its obfuscator generates into a game. The stand-in store signs each receipt with the app's store
// key and bundle id (HMAC-SHA256); the validator checks the signature and the bundle id, so receipts
// from the stand-in store validate and any other or altered receipt is refused with an
// IAPSecurityException. The keys are the stand-in's own.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return Encoding.UTF8.GetBytes("Dorlezo stand-in Google Play store key");
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return Encoding.UTF8.GetBytes("Dorlezo stand-in Apple root certificate");
        }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        internal GooglePlayReceipt(string productID, string transactionID, DateTime purchaseDate)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
        }

        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public DateTime purchaseDate { get; private set; }
    }

    public class CrossPlatformValidator
    {
        private readonly byte[] m_GooglePublicKey;
        private readonly string m_AppBundleId;

        /// <summary>
        /// The Apple root certificate is ignored, so only the signed payload is checked, whereas
        /// Unity IAP's validator checks Apple receipts against that certificate.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_GooglePublicKey = googlePublicKey;
            m_AppBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                using (var receipt = JsonDocument.Parse(unityIAPReceipt ?? ""))
                {
                    var root = receipt.RootElement;
                    var payload = root.GetProperty("Payload").GetString();
                    var signature = Convert.FromBase64String(root.GetProperty("Signature").GetString());
                    // This stub checks an HMAC keyed with the bytes passed as the Google public
                    // key, where Unity IAP checks an RSA signature, so here the same bytes both
                    // sign and verify.
                    if (!CryptographicOperations.FixedTimeEquals(signature, Receipts.Signature(payload, m_GooglePublicKey)))
                        throw new IAPSecurityException("Receipt signature is invalid");
                    using (var purchase = JsonDocument.Parse(payload))
                    {
                        var fields = purchase.RootElement;
                        // A wrong bundle id throws the base IAPSecurityException here, where Unity
                        // IAP throws its InvalidBundleIdException subclass.
                        if (fields.GetProperty("packageName").GetString() != m_AppBundleId)
                            throw new IAPSecurityException("Receipt is for another app");
                        return new IPurchaseReceipt[]
                        {
                            new GooglePlayReceipt(fields.GetProperty("productId").GetString(), fields.GetProperty("orderId").GetString(),
                                DateTime.Parse(fields.GetProperty("purchaseTime").GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind))
                        };
                    }
                }
            }
            catch (Exception e) when (!(e is IAPSecurityException))
            {
                throw new IAPSecurityException("Receipt is not valid: " + e.Message);
            }
        }
    }

    // How the stand-in store writes and signs a receipt.
    internal static class Receipts
    {
        internal static string Sign(string productId, string transactionId, DateTime purchaseTime, string bundleId)
        {
            var payload = JsonSerializer.Serialize(new
            {
                orderId = transactionId,
                packageName = bundleId,
                productId = productId,
                purchaseTime = purchaseTime.ToString("o", CultureInfo.InvariantCulture)
            });
            return JsonSerializer.Serialize(new
            {
                Store = "GooglePlay",
                TransactionID = transactionId,
                Payload = payload,
                Signature = Convert.ToBase64String(Signature(payload, GooglePlayTangle.Data()))
            });
        }

        internal static byte[] Signature(string payload, byte[] key)
        {
            using (var hmac = new HMACSHA256(key))
                return hmac.ComputeHash(Encoding.UTF8.GetBytes(payload));
        }
    }
}
