/*
 * Turns a Hashtable of named settings into typed values that other code reads through properties.
 * The constructor that takes a table passes it to LoadSettings, which assigns each field from its
 * own key. String fields change only when their key is present; otherwise they keep the default
 * declared with the field. Booleans and integers go through WebUtils parse helpers, and each call
 * gets the field's current value as its fallback. After construction only TitleOnly can change,
 * because it is the only property with a setter.
 */
using System;
using System.Collections;
using System.Web;
using mojoPortal.Web.Framework;



namespace garmeLia
{
    /// <summary>
    /// Nothing here is static, so each instance holds its own copy of every setting and two tables
    /// give two independent configurations.
    /// </summary>
    public class SwirlingQuestionConfiguration
    {
        private string customCssClass = string.Empty;
        private string resultCss = string.Empty;
        /// <summary>
        /// This default holds unless the table has the key SearchWatermarkTextSettings, spelled
        /// with a trailing s unlike the other keys.
        /// </summary>
        private string searchWatermarkText = "Search";
        /// <summary>
        /// Starts empty, so the button text stays empty unless SearchButtonTextSetting is present.
        /// </summary>
        private string searchButtonText = String.Empty;
        private bool showOthers = false;
        private bool usePaging = false;
        /// <summary>
        /// PageSize, OthersPageSize and OthersDetailPageSize are read from three separate keys, so
        /// setting one leaves the other two at their own defaults of 10, 5 and 10.
        /// </summary>
        private int pageSize = 10;
        private int othersDetailPageSize = 10;
        private int othersPageSize = 5;
        private bool othersUsePaging = false;
        private bool useLinkForHeading = false;
        private bool titleOnly = false;
        private bool showQuestionAuthor = false;
        /// <summary>
        /// This class applies no range check to this or any other integer, so whatever value the
        /// parse helper returns, zero or negative included, is exposed as is.
        /// </summary>
        private int maxCharsInTitle = 100;
        private string dateTimeFormat = String.Empty;
        /// <summary>
        /// UseExcerpt, ExcerptSuffix and ExcerptLength load independently, so a suffix or length
        /// from the table is still stored when UseExcerpt ends up false.
        /// </summary>
        private bool useExcerpt = true;
        private string excerptSuffix = "...";
        private int excerptLength = 250;
        private string moreLinkText = "Detail";
        private bool showBottomPanelSetting = true;
        private bool showTopPanelSetting = true;
        private bool showLeftPanelSetting = true;
        private bool showRightPanelSetting = true;
        /// <summary>
        /// Defaults to 0 and is replaced only through the ShowNumberModuleSetting key.
        /// </summary>
        private int showNumberModuleSetting = 0;
        private string otherQA = String.Empty;
        private bool usePostQuestionInListSetting = true;
        private bool usePostQuestionInTitleControlSetting = true;
        private bool showTweetThisLink = false;
        private bool useFacebookShareButton = false;
        /// <summary>
        /// Stays empty when ModuleLoaderSetting is unset, and with the parameterless constructor.
        /// </summary>
        private string moduleLoader = string.Empty;
        private bool useGoogleBookmarkButton = false;
        private bool showSearchPlace = false;
        
       

        #region Constructors

        /// <summary>
        /// Leaves every field at its initializer default, which means ModuleLoader is empty.
        /// </summary>
        public SwirlingQuestionConfiguration()
            : base()
        { }

        /// <summary>
        /// A null table makes LoadSettings throw, so this constructor produces no instance in that
        /// case.
        /// </summary>
        public SwirlingQuestionConfiguration(Hashtable settings)
        {
            LoadSettings(settings);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads a fixed list of keys, and any other keys in the table are ignored. No field
        /// depends on another, so the order of these reads does not affect the result. With an
        /// empty table, every string field keeps its initializer value.
        /// </summary>
        private void LoadSettings(Hashtable settings)
        {
            // The exception is ArgumentException rather than ArgumentNullException, so a caller
            // catching only the latter will not catch it.
            if (settings == null)
            {
                throw new ArgumentException("must pass in a hashtable of settings");

            }

            // Presence alone decides. A key that maps to an empty string still replaces the
            // default, so customCssClass becomes "".
            if (settings.Contains("CustomCssClassSetting"))
            {
                customCssClass = settings["CustomCssClassSetting"].ToString();

            }
            
            // The last argument is the field itself, which still holds its initializer value at
            // this point, so that value is the fallback handed to the helper, for example false
            // here.
            usePaging = WebUtils.ParseBoolFromHashtable(
                settings,
                "UsePagingSetting",
                usePaging);

            // The fallback passed here is 10, the initializer value of pageSize.
            pageSize = WebUtils.ParseInt32FromHashtable(
                settings,
                "PageSizeSetting",
                pageSize);
            showOthers = WebUtils.ParseBoolFromHashtable(
                settings,
                "ShowOthersSetting",
                showOthers);
            useLinkForHeading = WebUtils.ParseBoolFromHashtable(
                settings,
                "UseLinkForHeadingSetting",
                useLinkForHeading);
            titleOnly = WebUtils.ParseBoolFromHashtable(
                settings,
                "TitleOnlySetting",
                titleOnly);
            // The fallback passed here is 5, which differs from the other two page sizes.
            othersPageSize = WebUtils.ParseInt32FromHashtable(
                settings,
                "OthersPageSizeSetting",
                othersPageSize);
            
            maxCharsInTitle = WebUtils.ParseInt32FromHashtable(
                settings,
                "MaxCharsInTitleSetting",
                maxCharsInTitle);

           

            // This flag is read separately from usePaging, so paging can be on for one list and
            // off for the other.
            othersUsePaging = WebUtils.ParseBoolFromHashtable(
               settings,
               "OthersUsePagingSetting",
               othersUsePaging);

            othersDetailPageSize = WebUtils.ParseInt32FromHashtable(
               settings,
               "OthersDetailPageSizeSetting",
               othersDetailPageSize);

            
            
            

           
            showQuestionAuthor = WebUtils.ParseBoolFromHashtable(
                settings,
                "ShowQuestionAuthorSetting",
                showQuestionAuthor);

            // The format is stored as given, with no check that it is a valid date and time format
            // string.
            if (settings.Contains("DateTimeFormatSetting"))
            {
                dateTimeFormat = settings["DateTimeFormatSetting"].ToString();
            }

           
          
            useExcerpt = WebUtils.ParseBoolFromHashtable(
               settings,
               "UseExcerptSetting",
               useExcerpt);

            // A present key replaces "..." even when its value is an empty string.
            if (settings.Contains("ExcerptSuffixSetting"))
            {
                excerptSuffix = settings["ExcerptSuffixSetting"].ToString();
            }

            // The fallback here is 250, the initializer value of excerptLength.
            excerptLength = WebUtils.ParseInt32FromHashtable(
                settings,
                "ExcerptLengthSetting",
                excerptLength);

            if (settings.Contains("MoreLinkTextSetting"))
            {
                moreLinkText = settings["MoreLinkTextSetting"].ToString();
            }

            // All four panel flags start true and are passed true as their fallback, so each one
            // stays true unless the helper returns false for its key.
            showBottomPanelSetting = WebUtils.ParseBoolFromHashtable(
                settings,
                "ShowBottomPanelSetting",
                showBottomPanelSetting);

            showTopPanelSetting = WebUtils.ParseBoolFromHashtable(
                settings,
                "ShowTopPanelSetting",
                showTopPanelSetting);

            showLeftPanelSetting = WebUtils.ParseBoolFromHashtable(
                settings,
                "ShowLeftPanelSetting",
                showLeftPanelSetting);

            showRightPanelSetting = WebUtils.ParseBoolFromHashtable(
                settings,
                "ShowRightPanelSetting",
                showRightPanelSetting);

            // The fallback is 0, the initializer value of the field.
            showNumberModuleSetting = WebUtils.ParseInt32FromHashtable(
               settings,
               "ShowNumberModuleSetting",
               showNumberModuleSetting);

            // Copied as text, with no parsing, from the OtherQASetting key.
            if (settings.Contains("OtherQASetting"))
            {
                otherQA = settings["OtherQASetting"].ToString();
            }

            usePostQuestionInListSetting = WebUtils.ParseBoolFromHashtable(
               settings,
               "UsePostQuestionInListSetting",
               usePostQuestionInListSetting);

            usePostQuestionInTitleControlSetting = WebUtils.ParseBoolFromHashtable(
               settings,
               "UsePostQuestionInTitleControlSetting",
               usePostQuestionInTitleControlSetting);
             // The three sharing flags all start false and are passed false as their fallback.
             showTweetThisLink = WebUtils.ParseBoolFromHashtable(
               settings,
               "ShowTweetThisLinkSetting",
               showTweetThisLink);

            useFacebookShareButton = WebUtils.ParseBoolFromHashtable(
              settings,
              "UseFacebookShareButtonSetting",
              useFacebookShareButton);
            useGoogleBookmarkButton = WebUtils.ParseBoolFromHashtable(
             settings,
             "UseGoogleBookmarkButtonSetting",
             useGoogleBookmarkButton);

            // The key ends in Settings, plural, so a table using SearchWatermarkTextSetting leaves
            // the default "Search" in place. A present key with an empty value turns the text into
            // "".
            if (settings.Contains("SearchWatermarkTextSettings"))
            {
                searchWatermarkText = settings["SearchWatermarkTextSettings"].ToString();
            }

            // Like the other string settings, the value is taken through ToString, so a non-string
            // value is stored in its string form.
            if (settings.Contains("ResultCssSetting"))
            {
                resultCss = settings["ResultCssSetting"].ToString();
            }

            if (settings.Contains("SearchButtonTextSetting"))
            {
                searchButtonText = settings["SearchButtonTextSetting"].ToString();
            }

            // When the key is absent, ModuleLoader stays empty.
            if (settings.Contains("ModuleLoaderSetting"))
            {
                moduleLoader = settings["ModuleLoaderSetting"].ToString();
            }

            // This is the last read; after it, every field has either its table value or its
            // default.
            showSearchPlace = WebUtils.ParseBoolFromHashtable(
               settings,
               "ShowSearchPlaceSetting",
               showSearchPlace);
            
        }

        #endregion

        #region Public Properties
        
        /// <summary>
        /// Each getter in this region returns its backing field as loaded and does no further
        /// formatting or checking.
        /// </summary>
        public string CustomCssClass
        {
            get { return customCssClass; }

        }
        public string ResultCss
        {
            get { return resultCss; }
        }
        /// <summary>
        /// The property keeps the plural Settings spelling used by its key rather than the field
        /// name.
        /// </summary>
        public string SearchWatermarkTextSettings
        {
            get { return searchWatermarkText; }
        }
        /// <summary>
        /// Returns the empty default unless SearchButtonTextSetting was present when the instance
        /// was built.
        /// </summary>
        public string SearchButtonTextSettings
        {
            get { return searchButtonText; }
        }

        public bool ShowOthers
        {
            get { return showOthers; }
        }

        public bool UsePaging
        {
            get { return usePaging; }
        }

        public int PageSize
        {
            get { return pageSize; }
        }
        public int OthersDetailPageSize
        {
            get { return othersDetailPageSize; }
        }

        public int OthersPageSize
        {
            get { return othersPageSize; }
        }

        public bool OthersUsePaging
        {
            get { return othersUsePaging; }
        }

      

        public bool UseLinkForHeading
        {
            get { return useLinkForHeading; }
        }

        /// <summary>
        /// This is the only setter in the class. Code holding an instance can change TitleOnly
        /// after loading, and every later reader of that instance sees the new value, not the one
        /// from the table.
        /// </summary>
        public bool TitleOnly
        {
            get { return titleOnly; }
            set { titleOnly = value; }

        }
        
        public bool ShowQuestionAuthor
        {
            get { return showQuestionAuthor; }
        }


        

        public int MaxCharsInTitle
        {
            get { return maxCharsInTitle; }
        }

        public string DateTimeFormat
        {
            get { return dateTimeFormat; }
        }

        public bool UseExcerpt
        {
            get { return useExcerpt; }
        }

        public string ExcerptSuffix
        {
            get { return excerptSuffix; }
        }

        public int ExcerptLength
        {
            get { return excerptLength; }
        }

        public string MoreLinkText
        {
            get { return moreLinkText; }
        }

        public bool ShowBottomPanelSetting
        {
            get { return showBottomPanelSetting; }
        }

        public bool ShowTopPanelSetting
        {
            get { return showTopPanelSetting; }
        }

        public bool ShowLeftPanelSetting
        {
            get { return showLeftPanelSetting; }
        }

        public bool ShowRightPanelSetting
        {
            get { return showRightPanelSetting; }
        }

        /// <summary>
        /// Returns the integer from ShowNumberModuleSetting, or 0 when the instance was built
        /// without that value.
        /// </summary>
        public int ShowNumberModuleSetting
        {
            get { return showNumberModuleSetting; }
        }

        public string OtherQA 
        {
            get { return otherQA; }
        }

        public bool UsePostQuestionInListSetting
        {
            get { return usePostQuestionInListSetting; }
        }

        public bool UsePostQuestionInTitleControlSetting
        {
            get { return usePostQuestionInTitleControlSetting; }
        }

        public bool ShowTweetThisLink
        {
            get { return showTweetThisLink; }
        }

        public bool UseFacebookShareButton
        {
            get { return useFacebookShareButton; }
        }
        /// <summary>
        /// Empty when no module is loaded; see the field.
        /// </summary>
        public string ModuleLoader
        {
            get { return moduleLoader; }
        }

        public bool UseGoogleBookmarkButton
        {
            get { return useGoogleBookmarkButton; }
        }

        /// <summary>
        /// Reflects ShowSearchPlaceSetting with a default of false. It is independent of the search
        /// text properties, which load from their own keys.
        /// </summary>
        public bool ShowSearchPlace
        {
            get { return showSearchPlace; }
        }
        

        #endregion
    }
}
