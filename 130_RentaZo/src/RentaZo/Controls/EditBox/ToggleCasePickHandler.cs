/*
 * Offers an autopick list of the distinct case variants of a piece of content, built with
 * Case.ToggledContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls;
using Bridarix.EditBox;

namespace RentaZo.Controls.EditBox
{
    public class ToggleCasePickHandler : IAutoPickHandler
    {
        Case caseHandler;
        List<string> items = new List<string>();

        bool showList;

        public ToggleCasePickHandler(Case caseHandler, bool showList)
        {
            this.caseHandler = caseHandler;
            this.showList = showList;
        }

        internal bool ShowList
        {
            get { return showList; }
        }

        #region IAutoPickHandler Members

        public void APStart(int insPos,EditContent original, string filter, AutopickAppearances state, out int activeIX, out List<AutoPickItem> apList)
        {
            activeIX = 0;
            apList = new List<AutoPickItem>();
            // items is reset on every call and only tracks the texts already offered.
            items.Clear();
            apList.Insert(0, new AutoPickItem(original, false, null));
            items.Add(original.Text);

            // Each new variant goes to the front, so for "hello" the list ends as Hello, HELLO,
            // hello, and activeIX 0 selects the last distinct variant. Duplicates are judged by
            // text alone.
            foreach (Case.Type caseType in Enum.GetValues(typeof(Case.Type)))
            {
                EditContent content = caseHandler.ToggledContent(original, caseType);
                if (!items.Contains(content.Text))
                {
                    apList.Insert(0, new AutoPickItem(content, false, null));
                    items.Add(content.Text);
                }
            }
        }

        public void APStop(bool confirm)
        {
        }

        public void APIndex(int newIX)
        {
        }

        public bool HasFilter
        {
            get { return false; }
        }

        #endregion
    }
}
