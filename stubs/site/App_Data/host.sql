-- Stand-in for the mojoPortal host: its tables, with one site, one editor, and two pages:
-- page 1 holds a question module, page 2 a loader module that shows page 1's module.
CREATE TABLE mp_Sites (SiteID INTEGER PRIMARY KEY, SiteGuid TEXT NOT NULL, SiteName TEXT NOT NULL);
CREATE TABLE mp_Users (UserID INTEGER PRIMARY KEY, LoginName TEXT NOT NULL UNIQUE, Name TEXT NOT NULL,
    Email TEXT NOT NULL, Pwd TEXT NOT NULL);
CREATE TABLE mp_Modules (ModuleID INTEGER PRIMARY KEY, ModuleGuid TEXT NOT NULL, PageID INTEGER NOT NULL,
    ModuleTitle TEXT NOT NULL, ControlSrc TEXT NOT NULL, SortOrder INTEGER NOT NULL DEFAULT 0);
CREATE TABLE mp_ModuleSettings (ModuleID INTEGER NOT NULL, SettingName TEXT NOT NULL, SettingValue TEXT,
    PRIMARY KEY (ModuleID, SettingName));
CREATE TABLE mp_FriendlyUrls (UrlID INTEGER PRIMARY KEY, SiteID INTEGER NOT NULL, SiteGuid TEXT NOT NULL,
    PageGuid TEXT NOT NULL, FriendlyUrl TEXT NOT NULL, RealUrl TEXT NOT NULL);
CREATE TABLE mp_RedirectList (RowID INTEGER PRIMARY KEY, SiteID INTEGER NOT NULL, SiteGuid TEXT NOT NULL,
    OldUrl TEXT NOT NULL, NewUrl TEXT NOT NULL);
CREATE TABLE mp_ContentMeta (Guid TEXT PRIMARY KEY, ModuleGuid TEXT NOT NULL, Name TEXT NOT NULL, Content TEXT NOT NULL);

INSERT INTO mp_Sites VALUES (1, '4f1d6a52-8f8e-4a57-9d8f-3e4c2b1a0001', 'Questions and answers');
INSERT INTO mp_Users VALUES (1, 'editor', 'Site Editor', 'editor@example.org', 'editor');
INSERT INTO mp_Modules VALUES (1, 'a1b2c3d4-0000-4000-8000-000000000001', 1, 'Questions and answers',
    'SwirlingQuestion/SwirlingQuestionModule.ascx', 0);
INSERT INTO mp_Modules VALUES (2, 'a1b2c3d4-0000-4000-8000-000000000002', 2, 'Questions from the home page',
    'SwirlingQuestion/SwirlingQuestionLoaderModule.ascx', 0);
INSERT INTO mp_ModuleSettings VALUES
    (1, 'UsePagingSetting', 'true'), (1, 'PageSizeSetting', '3'), (1, 'ShowSearchPlaceSetting', 'true'),
    (1, 'SearchButtonTextSetting', 'Search'), (1, 'ShowQuestionAuthorSetting', 'true'),
    (1, 'DateTimeFormatSetting', 'yyyy-MM-dd'), (1, 'ExcerptLengthSetting', '120'),
    (2, 'ModuleLoaderSetting', '1-1'), (2, 'ShowSearchPlaceSetting', 'true'), (2, 'SearchButtonTextSetting', 'Search'),
    (2, 'DateTimeFormatSetting', 'yyyy-MM-dd');
