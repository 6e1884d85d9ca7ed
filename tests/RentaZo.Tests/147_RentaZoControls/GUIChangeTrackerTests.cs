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

        private class ClosingListener : UpdatableOnEvent
        {
            public int Heard;
            public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg) { Heard++; Dispose(); }
        }

        // A view that closes on a refresh leaves the tracker in its Dispose; the listeners after it still hear that refresh.
        [Fact]
        public void ListenerClosingOnRefreshDoesNotStopTheOthers()
        {
            var first = new ClosingListener();
            var second = new ClosingListener();
            GUIChangeTracker.Instance.AddListener(GUIRefreshCategories.TranslationMemory, first);
            GUIChangeTracker.Instance.AddListener(GUIRefreshCategories.TranslationMemory, second);
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationMemory);
            Assert.Equal(1, first.Heard);
            Assert.Equal(1, second.Heard);
        }
    }
}
