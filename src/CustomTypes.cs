/*
 * Holds product-wide constants: the product name, the registry path that Config uses as its
 * settings root, a product id, contact strings, SDK and PDF registration placeholders, a trial
 * limit and the value names used under the product key.
 */
using System;

namespace Bytescout.SpreadsheetTools
{
    public static class CustomTypes
    {
        public const string _PRODUCT_NAME_ = "SheetVendor Spreadsheet Tools";
        /// <summary>
        /// Relative path: Config prefixes HKEY_CURRENT_USER when reading and opens it under
        /// Registry.CurrentUser when saving.
        /// </summary>
        public const string _REGISTRY_KEY_ = @"Software\SheetVendor\Spreadsheet Tools";
        public const Int32 _PRODUCT_ID_ = 39;

        public const string _SDK_URL_ = "http://www.sheetvendor.example/products/developer/spreadsheetsdk/spreadsheetsdk.html";
        public const string _PRODUCT_MAIL_ = "support@sheetvendor.example";
        public const string _SDK_REGNAME = "YOUR_SDK_REGNAME";
        public const string _SDK_REGKEY = "YOUR_SDK_REGKEY";

        public const string _PDFDOC_REGNAME = "YOUR_PDFDOC_REGNAME";
        public const string _PDFDOC_REGKEY = "YOUR_PDFDOC_REGKEY";
        /// <summary>
        /// Trial length in days.
        /// </summary>
        public const UInt32 _TRIAL_DAYS_LIMIT_ = 30;
        public const string _SUBKEY_KEY_ = "Key";
        public const string _SUBKEY_USERNAME_ = "Username";
        public const string _SUBKEY_TRIALDAYSCOUNT_ = "tc";
        public const string _SUBKEY_TRIALFIRSTDAY_ = "date";
    
    }
}
