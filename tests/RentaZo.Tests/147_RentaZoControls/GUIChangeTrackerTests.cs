using System;
using System.Collections.Generic;
using RentaZo.Controls;
using Xunit;

namespace RentaZo.Tests
{
    public class GUIChangeTrackerTests
    {
        private class Listener : UpdatableOnEvent
        {
            public readonly List<GUIRefreshCategories> Heard = new List<GUIRefreshCategories>();
            public override void HandleUpdateGUIEvent(GUIRefreshCategories cat, Guid param, object eventArg) => Heard.Add(cat);
        }

        // The editor listens to its preferences (a category added after the first ten): it can, and a refresh of all
        // categories reaches it once.
        [Fact]
        public void AddedCategoriesAreHeardAndAllReachesThem()
        {
            var tracker = new GUIChangeTracker();
            var listener = new Listener();
            tracker.AddListener(GUIRefreshCategories.Preferences, listener);
            tracker.AddListener(GUIRefreshCategories.TranslationGrid, listener);
            tracker.FireGUIChangedEvent(GUIRefreshCategories.All);
            Assert.Equal(new List<GUIRefreshCategories> { GUIRefreshCategories.Preferences, GUIRefreshCategories.TranslationGrid }, listener.Heard);
        }
    }
}
