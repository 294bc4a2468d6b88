/*
 * Forms the client side of the server API. Each method builds a form with a Method name, the
 * shared secret and usually the product name and SecurityHelper's machine identifier, then posts
 * it to db.php through WebHelper.PostAsync and turns the reply text into a typed result. Replies
 * are matched against exact strings such as "Ok" or "Has license", and JSON lists are parsed with
 * Json.NET. A null reply from PostAsync becomes false or null. The FromParent variants send a
 * given parent id in place of the local identifier.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.Logger;
using Soft_Hub.Models.SecurityModels;

namespace Soft_Hub.Models.WebModels
{
    internal static class WebModel
    {
        /// <summary>
        /// Base server address from the ServerPath connection string. Every request URL here, and
        /// WebHelper's test download, is built by appending a path to it.
        /// </summary>
        public static readonly string FIRST_PATH_PART = System.Configuration.ConfigurationManager.ConnectionStrings["ServerPath"].ConnectionString;

        /// <summary>
        /// Posts the key alone to check_dev_key.php, without the shared secret. Only an exact "Ok"
        /// counts, so trailing whitespace or a different letter case gives false.
        /// </summary>
        public static async Task<bool> CheckDevKeyAsync(string devKey)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("Key", devKey);

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/check_dev_key.php", values);

            if (response != null)
            {
                try
                {
                    return response == "Ok" ? true : false;
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while checking dev key:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null both when no reply arrives and when the reply is not valid JSON for the
        /// list, so callers must check for null. A JSON literal null also yields null, while "[]"
        /// yields an empty list.
        /// </summary>
        public static async Task<List<ProductClass>> GetProductsAsync()
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("Method", "GetProducts");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<List<ProductClass>>(response);
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while parsing products:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return null;
        }

        /// <summary>
        /// Same request and parse pattern as GetProductsAsync, using the GetAds method and the
        /// AdClass list type.
        /// </summary>
        public static async Task<List<AdClass>> GetAdsAsync()
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("Method", "GetAds");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<List<AdClass>>(response);
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while parsing ads:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return null;
        }

        /// <summary>
        /// Same pattern, using the GetProgLangs method and the ProgLangClass list type.
        /// </summary>
        public static async Task<List<ProgLangClass>> GetProgLangsAsync()
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("Method", "GetProgLangs");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<List<ProgLangClass>>(response);
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while parsing proglangs:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return null;
        }

        /// <summary>
        /// Same pattern, using the GetAppLangs method and the AppLangClass list type.
        /// </summary>
        public static async Task<List<AppLangClass>> GetAppLangsAsync()
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("Method", "GetAppLangs");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<List<AppLangClass>>(response);
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while parsing applangs:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return null;
        }

        /// <summary>
        /// Sends one usage record: machine identifier, app version, the current region's country
        /// display name, the city from SecurityHelper.GetCity and the Windows account name. GetCity
        /// falls back to "Unknown" instead of failing. Any other exception while building or
        /// sending the form is logged and returns false.
        /// </summary>
        public static async Task<bool> UpdateLog()
        {
            try
            {
                System.Collections.Specialized.NameValueCollection values
                    = new System.Collections.Specialized.NameValueCollection
                    {
                        { "SecretKey", WebHelper.SecretKey },
                        { "AppName",  "softhub"},
                        { "UserId", SecurityHelper.Identifier },
                        { "AppVersion", App.AppVersion },
                        { "Country", System.Globalization.RegionInfo.CurrentRegion.DisplayName },
                        { "Region", await SecurityHelper.GetCity() },
                        { "PCUserName", WindowsIdentity.GetCurrent().Name },
                        { "Method", "UpdateLog" }
                    };

                string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

                if (response != null)
                {
                    // Any reply other than the exact text "Ok" counts as not updated.
                    return response == "Ok" ? true : false;
                }
            }
            catch (Exception e)
            {
                InsideLoggerHolder.NewLogText = "Log was not updated: ";
                InsideLoggerHolder.NewLogText = $"{e}";
            }

            return false;
        }

        /// <summary>
        /// Returns true only for the exact reply "Has license". Any other text, or no reply, reads
        /// as unlicensed, so a network failure makes a licensed product look unlicensed.
        /// </summary>
        public static async Task<bool> HasALicense(ProductClass product)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            // Identifier must already be set by SecurityHelper.InitIdentifier for the server to
            // recognise this machine.
            values.Add("UserId", SecurityHelper.Identifier);
            values.Add("Method", "LicenseUserCheck");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                try
                {
                    return response == "Has license" ? true : false;
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while checking license:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return false;
        }

        /// <summary>
        /// Maps the reply to a code: -2 for "No license", -1 for "It is child", the parsed number
        /// otherwise, -3 when the text is not a number, and null when no reply arrived. For
        /// example, the reply "5" gives 5.
        /// </summary>
        public static async Task<int?> GetGroupAmount(ProductClass product)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            values.Add("UserId", SecurityHelper.Identifier);
            values.Add("Method", "LicenseGetGroupAmount");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                switch (response)
                {
                    case "No license":
                        return -2;
                    case "It is child":
                        return -1;
                    default:
                        try
                        {
                            // int.Parse raises OverflowException for digits beyond the int range.
                            // Only FormatException is caught here, so that exception reaches the
                            // caller.
                            return int.Parse(response);
                        }
                        catch (FormatException)
                        {
                            return -3;
                        }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the server's raw reply text, or null when none arrived; the caller must
        /// interpret it.
        /// </summary>
        public static async Task<string> ChangeCurrentGroup(ProductClass product, int newGroup)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            values.Add("UserId", SecurityHelper.Identifier);
            values.Add("NewGroup", newGroup.ToString());
            values.Add("Method", "LicenseChangeGroup");

            return await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);
        }

        /// <summary>
        /// Result codes: 0 for "Activated", -2 for "Already used", -1 for "No license", -3 for any
        /// other reply, and null when no reply arrived. These codes differ from GetGroupAmount,
        /// where "No license" is -2 rather than -1.
        /// </summary>
        public static async Task<int?> Activate(ProductClass product, string key, string userName)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            values.Add("UserId", SecurityHelper.Identifier);
            values.Add("LicenseKey", key);
            values.Add("UserName", userName);
            // The Windows account name is sent alongside the user-entered name.
            values.Add("PCUserName", WindowsIdentity.GetCurrent().Name);
            values.Add("Method", "LicenseTryApply");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                switch (response)
                {
                    case "Activated":
                        return 0;
                    case "Already used":
                        return -2;
                    case "No license":
                        return -1;
                    default:
                        return -3;
                }
            }

            return null;
        }
        /// <summary>
        /// Sends the key as ChildKey for this machine's license; returns true only for an exact
        /// "Ok".
        /// </summary>
        public static async Task<bool> TryToUpdateKey(ProductClass product, string key)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            values.Add("UserId", SecurityHelper.Identifier);
            values.Add("ChildKey", key);
            values.Add("Method", "LicenseTryToUpdateKey");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                try
                {
                    return response == "Ok" ? true : false;
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while updating key:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return false;
        }

        /// <summary>
        /// Sends the login and password as form fields and returns the raw reply, or null when none
        /// arrived.
        /// </summary>
        public static async Task<string> TryToEnterParent(ProductClass product, string login, string password)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            values.Add("UserId", SecurityHelper.Identifier);
            values.Add("Login", login);
            values.Add("Password", password);
            values.Add("Method", "TryEnterParent");

            return await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);
        }

        /// <summary>
        /// Lists the licenses under the given parent by sending parentId as UserId in place of this
        /// machine's identifier. Returns null when no reply arrives or the JSON cannot be parsed.
        /// </summary>
        public static async Task<List<LicenseClass>> GetAllChildrenFromParent(ProductClass product, string parentId)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            values.Add("UserId", parentId);
            values.Add("Method", "LicenseGetChildren");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<List<LicenseClass>>(response);
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while getting children:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same codes as GetGroupAmount (-2, -1, the parsed number, -3, null), but queries
        /// for parentId instead of this machine.
        /// </summary>
        public static async Task<int?> GetGroupAmountFromParent(ProductClass product, string parentId)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            values.Add("UserId", parentId);
            values.Add("Method", "LicenseGetGroupAmount");

            string response = await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);

            if (response != null)
            {
                switch (response)
                {
                    case "No license":
                        return -2;
                    case "It is child":
                        return -1;
                    default:
                        try
                        {
                            return int.Parse(response);
                        }
                        catch (FormatException)
                        {
                            return -3;
                        }
                }
            }

            return null;
        }

        /// <summary>
        /// Works like ChangeCurrentGroup but acts for parentId; returns the raw reply or null.
        /// </summary>
        public static async Task<string> ChangeCurrentGroupFromParent(ProductClass product, int newGroup, string parentId)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            values.Add("SecretKey", WebHelper.SecretKey);
            values.Add("ProductName", product.Name);
            values.Add("UserId", parentId);
            values.Add("NewGroup", newGroup.ToString());
            values.Add("Method", "LicenseChangeGroup");

            return await WebHelper.PostAsync(FIRST_PATH_PART + "/Php/db.php", values);
        }
    }
}
