/*
 * Wraps one translation memory's global info so its name, a location icon and a location string
 * can be shown as read-only properties, all read from the instance passed to the constructor.
 */
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;

namespace RentaZo.QA
{
    internal class TMBinderItem
    {
        /// <summary>
        /// Not null-checked in the constructor, so a null argument only fails when a property is
        /// first read.
        /// </summary>
        private RentaZo.TranslationMemory.Common.TMGlobalInfo info;

        public TMBinderItem(RentaZo.TranslationMemory.Common.TMGlobalInfo info)
        {
            this.info = info;
        }

        public string TMName
        {
            get { return info.Name; }
        }

        public System.Drawing.Image TMLocationIcon
        {
            get
            {
                // Any type other than Local, Offline or Remote falls to the Empty image, so the
                // getter still returns an image.
                switch (info.TMType)
                {
                    case TMType.Local:
                        return RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.TM);
                    case TMType.Offline:
                        return RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.TMIndexInServer);
                    case TMType.Remote:
                        return RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.TMInRentaZoServer);
                    default:
                        return RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.Empty);
                }
            }
        }

        public string TMLocation
        {
            get
            {
                // Only Remote reports its Url; Local, Offline and any other type report Directory.
                if (info.TMType == TMType.Remote)
                    return info.Url;
                else
                    return info.Directory;
            }
        }

        public TMGlobalInfo Info { get { return info; } }

    }
}
