/*
 * Wraps a presentation's slide collection with a count, indexed access and non-generic enumeration
 * that yields SlideWrapper objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class SlidesWrapper : IEnumerable
    {
        private readonly MsPPT9.Interop.Slides slides;

        public SlidesWrapper(MsPPT9.Interop.Slides slides)
        {
            this.slides = slides;
        }

        public int Count
        {
            get { return slides.Count; }
        }

        public SlideWrapper Index(int index)
        {
            // The result of _Index is cast to Slide, so a non-Slide result throws
            // InvalidCastException.
            return new SlideWrapper((MsPPT9.Interop.Slide)slides._Index(index));
        }

        public IEnumerator GetEnumerator()
        {
            // Runs lazily as the caller iterates; foreach casts each element to Slide before it is
            // wrapped.
            foreach (MsPPT9.Interop.Slide slide in slides)
            {
                yield return new SlideWrapper(slide);
            }
        }
    }
}
