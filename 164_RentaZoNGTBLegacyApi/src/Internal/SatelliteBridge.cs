using System;
using System.IO;
using RentaZo.NGTB.Model;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi.Internal
{
    // Moves the image bytes held by TBEntry's image proxies out into satellite storage as refs,
    // and resolves those refs back into loaded images.
    internal static class SatelliteBridge
    {
        // store(bytes, mimeType, fileName) → ref. Returning a ref that IsNone leaves that proxy
        // unchanged, so its image stays inline.
        public delegate SatelliteRef StoreFunc(byte[] bytes, string mimeType, string fileName);

        /// <summary>
        /// Walks the entry image, entry metas, each language's metas and each term's metas. Null
        /// entries, languages, items and terms are skipped, not errors.
        /// </summary>
        public static void Store(TBEntry entry, StoreFunc store)
        {
            if (entry == null) return;
            // The proxy is reassigned because StoreProxy returns a new proxy once bytes are
            // stored. Proxies left unstored come back as the same instance.
            entry.Image = StoreProxy(entry.Image, store);
            StoreInMetas(entry.CustomMetas, store);
            if (entry.Languages != null)
            {
                foreach (TBItem item in entry.Languages)
                {
                    StoreInMetas(item?.CustomMetas, store);
                    if (item?.Terms == null) continue;
                    foreach (TBTerm term in item.Terms)
                        StoreInMetas(term?.CustomMetas, store);
                }
            }
        }

        // In-place resolves every satellite ref on the entry back to its full TBImage.
        public static void Load(TBEntry entry, Func<SatelliteRef, SatelliteResource> get)
        {
            if (entry == null) return;
            LoadProxy(entry.Image, get);
            LoadInMetas(entry.CustomMetas, get);
            if (entry.Languages != null)
            {
                foreach (TBItem item in entry.Languages)
                {
                    LoadInMetas(item?.CustomMetas, get);
                    if (item?.Terms == null) continue;
                    foreach (TBTerm term in item.Terms)
                        LoadInMetas(term?.CustomMetas, get);
                }
            }
        }

        public static TBImage ToTbImage(SatelliteResource resource)
        {
            // Null fields become empty values, so a partial resource still gives a TBImage with a
            // readable stream.
            return new TBImage(
                resource.FileName ?? string.Empty,
                resource.MimeType ?? string.Empty,
                new MemoryStream(resource.Bytes ?? Array.Empty<byte>()));
        }

        private static void StoreInMetas(TBMetaData metas, StoreFunc store)
        {
            if (metas?.MetaInfos == null) return;
            foreach (TBMetaInfo info in metas.MetaInfos)
            {
                if (info?.Value is TBImageValue value)
                    value.Value = StoreProxy(value.Value, store);
            }
        }

        private static void LoadInMetas(TBMetaData metas, Func<SatelliteRef, SatelliteResource> get)
        {
            if (metas?.MetaInfos == null) return;
            foreach (TBMetaInfo info in metas.MetaInfos)
            {
                if (info?.Value is TBImageValue value)
                    LoadProxy(value.Value, get);
            }
        }

        // If the proxy is loaded, has no ID yet and holds image bytes, store the bytes and return
        // a proxy whose ID is the satellite ref. Otherwise return the original proxy unchanged.
        private static TBSatelliteProxy<TBImage> StoreProxy(TBSatelliteProxy<TBImage> proxy, StoreFunc store)
        {
            // A non-empty ID means the image already lives in satellite storage, so calling Store
            // twice does not store it again. An unloaded proxy has no bytes to move.
            if (proxy == null || proxy.ID != Guid.Empty || !proxy.IsLoaded) return proxy;
            TBImage image = proxy.Data;
            byte[] bytes = image?.ImageBytes?.ToArray();
            // Empty images stay inline, because a zero-length resource is never stored.
            if (bytes == null || bytes.Length == 0) return proxy;
            SatelliteRef id = store(bytes, image.MimeType ?? string.Empty, FileNameOf(image));
            if (id.IsNone) return proxy;
            // The new proxy keeps the image data, so the entry still shows the image after its
            // bytes are stored.
            return new TBSatelliteProxy<TBImage>(id.Id, image);
        }

        private static void LoadProxy(TBSatelliteProxy<TBImage> proxy, Func<SatelliteRef, SatelliteResource> get)
        {
            // Only unloaded proxies with an ID are fetched, so a proxy is never loaded twice. A
            // null resource from get is passed on as a null image.
            if (proxy == null || proxy.IsLoaded || proxy.ID == Guid.Empty) return;
            SatelliteResource resource = get(new SatelliteRef(proxy.ID));
            proxy.LoadResource(resource == null ? null : ToTbImage(resource));
        }

        private static string FileNameOf(TBImage image)
        {
            string path = image.OriginalPath ?? string.Empty;
            if (path.Length == 0) return string.Empty;
            // Path.GetFileName can throw ArgumentException on invalid path characters. The raw
            // path is then used as the file name.
            try { return Path.GetFileName(path); }
            catch (ArgumentException) { return path; }
        }
    }
}
