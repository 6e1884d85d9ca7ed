//using RentaZo.Common.ServiceInterfaces; (namespace in no part; nothing here needs it)
using RentaZo.Termbase.Common;
using RentaZo.NGTB.LegacyApi;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.Serialization.Formatters.Binary;

namespace RentaZo.Termbase
{
    /// <summary>Support class to access TB Read functions</summary>
    public static class TBAccessor
    {

        /// <summary>
        /// Fetches one item. When images are requested, it loads the entry's image from the
        /// session's satellite resource only if that image is neither loaded yet nor marked
        /// missing, so repeated fetches do not reload it.
        /// </summary>
        private static ItemDescriptor retrieveItem(IViewSession viewSession, int itemPos, bool returnImages)
        {
            var itemDescriptor = viewSession.GetItem(itemPos);
            if (returnImages)
            {
                // The null-conditional chain lets items without an entry or image pass untouched.
                // A null descriptor is returned as is.
                if (itemDescriptor?.Entry?.Image != null && !itemDescriptor.Entry.Image.IsLoaded
                    && !itemDescriptor.Entry.Image.IsMissing)
                {
                    itemDescriptor.Entry.Image.LoadResource(
                        viewSession.GetSatelliteResource(itemDescriptor.Entry.Image.ID));
                }
            }
            return itemDescriptor;
        }

        /// <summary>
        /// This is the public single-item entry point, also used by the per-item fallbacks of
        /// GetItemRange and GetItems. Its parameter order differs from retrieveItem.
        /// </summary>
        public static ItemDescriptor GetItem(
            IViewSession viewSession,
            bool returnImages,
            int itemPos)
        {
            return retrieveItem(viewSession, itemPos, returnImages);
        }

        /// <summary>
        /// Batch-fetch a contiguous range of items from the view session. Uses
        /// <see cref="IBatchedViewSession"/> when the underlying session supports it,
        /// otherwise falls back to per-item
        /// <see cref="GetItem"/>. Images are loaded the same way as
        /// <see cref="GetItem"/>. Results are keyed by absolute item position.
        /// </summary>
        public static KeyValuePair<int, ItemDescriptor>[] GetItemRange(
            IViewSession viewSession,
            bool returnImages,
            int startItemPos,
            int count)
        {
            // Zero is rejected together with negative counts, so callers must ask for at least one
            // item.
            if (count <= 0)
                throw new ArgumentException("Value cannot be negative.", nameof(count));

            // In the batched path the array length follows descriptors.Count rather than count, so
            // a shorter batch gives a shorter result. Keys are startItemPos + i; for example,
            // start 10 with three descriptors gives keys 10, 11 and 12.
            if (viewSession is IBatchedViewSession batched)
            {
                var descriptors = batched.GetItemRange(startItemPos, count);
                var results = new KeyValuePair<int, ItemDescriptor>[descriptors.Count];
                for (int i = 0; i < descriptors.Count; i++)
                {
                    var descriptor = descriptors[i];
                    LoadImageIfNeeded(viewSession, descriptor, returnImages);
                    results[i] = new KeyValuePair<int, ItemDescriptor>(
                        startItemPos + i, descriptor);
                }
                return results;
            }

            // The fallback always yields exactly count pairs, each fetched with its own GetItem
            // call.
            var fallback = new KeyValuePair<int, ItemDescriptor>[count];
            for (int i = 0; i < count; i++)
            {
                int pos = startItemPos + i;
                fallback[i] = new KeyValuePair<int, ItemDescriptor>(
                    pos, GetItem(viewSession, returnImages, pos));
            }
            return fallback;
        }

        /// <summary>
        /// Applies the same image-loading rule as retrieveItem to descriptors that a batch call has
        /// already returned.
        /// </summary>
        private static void LoadImageIfNeeded(IViewSession viewSession, ItemDescriptor item, bool returnImages)
        {
            if (returnImages)
            {
                if (item?.Entry?.Image != null && !item.Entry.Image.IsLoaded
                    && !item.Entry.Image.IsMissing)
                {
                    item.Entry.Image.LoadResource(
                        viewSession.GetSatelliteResource(item.Entry.Image.ID));
                }
            }
        }

        /// <summary>
        /// Each descriptor is paired with the requested position at the same index, so the batched
        /// session is relied on to return descriptors in request order. The fallback fetches every
        /// position separately and keeps repeated positions as separate pairs.
        /// </summary>
        public static KeyValuePair<int, ItemDescriptor>[] GetItems(IViewSession viewSession, bool returnImages, int[] itemPos)
        {
            if (viewSession is IBatchedViewSession batched)
            {
                var descriptors = batched.GetItems(itemPos);

                var results = new KeyValuePair<int, ItemDescriptor>[descriptors.Count];
                for (int i = 0; i < descriptors.Count; i++)
                {
                    var descriptor = descriptors[i];
                    LoadImageIfNeeded(viewSession, descriptor, returnImages);
                    results[i] = new KeyValuePair<int, ItemDescriptor>(itemPos[i], descriptor);
                }
                return results;
            }

            var fallback = new KeyValuePair<int, ItemDescriptor>[itemPos.Length];
            for (int i = 0; i < itemPos.Length; i++)
            {
                fallback[i] = new KeyValuePair<int, ItemDescriptor>(
                    itemPos[i], GetItem(viewSession, returnImages, itemPos[i]));
            }
            return fallback;
        }

        /// <summary>
        /// Creates a zip file (byte array) from a KVP array of ItemDescriptors
        /// </summary>
        public static byte[] ZipEntryList(
            string name,
            KeyValuePair<int, ItemDescriptor>[] entries,
            bool useProtobuf = true)
        {
            // The whole archive is built in memory and returned as bytes. It holds a single entry
            // with the given name.
            using (var ms = new MemoryStream())
            {
                // Zip64 extensions are switched off for the written archive.
                var zipStream = new ZipOutputStream(ms) { UseZip64 = UseZip64.Off };
                var entry = new ZipEntry(name);
                zipStream.PutNextEntry(entry);

                if (useProtobuf)
                {
                    // Pairs are converted to a DTO before serialising. UnzipEntryList must be
                    // called with the same useProtobuf flag to read them back.
                    ProtoBuf.Serializer.Serialize(zipStream,
                        RentaZo.Termbase.Common.Converters.TbEntryDtoConverterExtensions.ToDto(entries));
                }
                else
                {
                    var binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(zipStream, entries);
                }

                // Finish writes the closing zip records into ms. ToArray must come after it, or
                // the bytes would not form a complete archive.
                zipStream.Finish();
                zipStream.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Creates a KVP array of ItemDescriptors from a zip file (byte array)
        /// </summary>
        public static KeyValuePair<int, ItemDescriptor>[] UnzipEntryList(
            byte[] zipFile,
            bool useProtobuf = true)
        {
            using (var ms = new MemoryStream(zipFile))
            {
                var zipStream = new ZipInputStream(ms);
                // Positions the stream at the data of the first entry only, which matches the
                // single entry that ZipEntryList writes.
                zipStream.GetNextEntry();
                if (useProtobuf)
                {
                    // Reads the DTO list and converts it back into position and descriptor pairs.
                    var entryDtos = ProtoBuf.Serializer.Deserialize<RentaZo.Termbase.Common.Models.TbItemDescriptorListDto>(zipStream);
                    return RentaZo.Termbase.Common.Converters.TbEntryDtoConverterExtensions.ToKeyValuePairs(entryDtos);
                }
                else
                {
                    var binaryFormatter = new BinaryFormatter();
                    return (KeyValuePair<int, ItemDescriptor>[])binaryFormatter.Deserialize(zipStream);
                }
            }
        }
    }
}
