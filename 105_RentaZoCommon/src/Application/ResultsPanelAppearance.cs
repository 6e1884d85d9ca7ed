using System.Xml.Serialization;

namespace RentaZo.Common.Application {
    /// <summary>
    /// The translation results panel's saved layout: its height and its splitters' positions as
    /// fractions of its size. A Height of -1 (or a ratio of 0) means no layout is saved yet.
    /// Kept in UserApplicationData; every setter calls SaveData, so a change persists at once.
    /// No part holds it: written from its callers.
    /// </summary>
    public class ResultsPanelAppearance {
        public delegate void SaveDataDelegate();

        [XmlIgnore]
        public SaveDataDelegate SaveData;

        private int height = -1;
        private double verticalSplitRatio;
        private double verticalSplit2Ratio;
        private double horizontalSplitRatio;

        public int Height {
            get { return height; }
            set { height = value; mySaveData(); }
        }

        public double VerticalSplitRatio {
            get { return verticalSplitRatio; }
            set { verticalSplitRatio = value; mySaveData(); }
        }

        public double VerticalSplit2Ratio {
            get { return verticalSplit2Ratio; }
            set { verticalSplit2Ratio = value; mySaveData(); }
        }

        public double HorizontalSplitRatio {
            get { return horizontalSplitRatio; }
            set { horizontalSplitRatio = value; mySaveData(); }
        }

        private void mySaveData() {
            if (SaveData != null) SaveData();
        }
    }
}
