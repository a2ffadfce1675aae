/*
 * Checks that the module configuration reads its values from a settings hashtable, falls back to
 * fixed values for absent keys and rejects a null table. It also checks that
 * Utils.FormatBlogTitleUrl builds an item link either from a friendly URL or from the view-answer
 * page query.
 */
using System;
using System.Collections;
using garmeLia;
using Xunit;

public class ConfigurationTests
{
    [Fact]
    public void MissingKeysKeepTheirDefaults()
    {
        // An empty table tests every fallback at once, because no key is present.
        var config = new SwirlingQuestionConfiguration(new Hashtable());
        Assert.Equal(10, config.PageSize);
        Assert.False(config.UsePaging);
        Assert.True(config.UseExcerpt);
        Assert.Equal("Search", config.SearchWatermarkTextSettings);
        Assert.Equal(string.Empty, config.ModuleLoader);
    }

    [Fact]
    public void StoredValuesWin()
    {
        // Most keys carry a Setting suffix, but SearchWatermarkTextSettings is read under its own
        // name. The empty ExcerptSuffix value shows that a stored empty string is returned as is.
        var config = new SwirlingQuestionConfiguration(new Hashtable
        {
            { "PageSizeSetting", "3" }, { "UsePagingSetting", "true" }, { "ExcerptSuffixSetting", "" },
            { "SearchWatermarkTextSettings", "Find" }, { "ModuleLoaderSetting", "1-2" }, { "ShowSearchPlaceSetting", "true" }
        });
        Assert.Equal(3, config.PageSize);
        Assert.True(config.UsePaging);
        Assert.Equal(string.Empty, config.ExcerptSuffix);
        Assert.Equal("Find", config.SearchWatermarkTextSettings);
        Assert.Equal("1-2", config.ModuleLoader);
        Assert.True(config.ShowSearchPlace);
    }

    [Fact]
    public void NullSettingsAreRefused()
    {
        Assert.Throws<ArgumentException>(() => new SwirlingQuestionConfiguration(null));
    }
}

public class UtilsTests
{
    [Fact]
    public void FriendlyUrlIsServedFromTheSiteRoot()
    {
        // The tilde of an app-relative friendly URL is replaced by the site root, and the item,
        // page and module arguments play no part in the result.
        Assert.Equal("http://site/my-question", Utils.FormatBlogTitleUrl("http://site", "~/my-question", "g", 1, 2));
    }

    [Fact]
    public void WithoutFriendlyUrlTheViewAnswerPageIsAddressed()
    {
        // With an empty friendly URL, the item guid, page id and module id go into the query
        // string, in the order item, pageid, mid.
        Assert.Equal("http://site/SwirlingQuestion/ViewAnswer.aspx?pageid=1&item=g&mid=2",
            Utils.FormatBlogTitleUrl("http://site", string.Empty, "g", 1, 2));
    }
}
