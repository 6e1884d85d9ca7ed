using System;
using System.Collections.Generic;
using System.Drawing;

namespace RentaZo.Controls
{
    /// <summary>
    /// This class animates the common multiple frames image. Such as ".gif"
    /// </summary>
    public class MQImageAnimator
    {
        // we have a dictionary to keep all the animated image and it's event handler.
        private static Dictionary<Image, EventHandler> animatedImageHandlers = new Dictionary<Image, EventHandler>();

        // use it to lock register and unregister. Thread safe.
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Registers the image. 
        /// If a image was already registered, does nothing.
        /// </summary>
        /// <param name="image">The image.</param>
        public static void RegisterImage(Image image)
        {
            // Registration only records the image; animation starts with the first handler.
            lock (syncRoot)
            {
                if (animatedImageHandlers.ContainsKey(image) == false)
                {
                    animatedImageHandlers.Add(image, null);
                }
            }
        }

        /// <summary>
        /// Unregisters the image.
        /// Does nothing if the image has not been registered or still has animation handlers.
        /// </summary>
        /// <param name="image">The image.</param>
        public static void UnregisterImage(Image image)
        {
            // Images with live handlers stay registered, so animation is never orphaned by an
            // early unregister.
            lock (syncRoot)
            {
                if (animatedImageHandlers.ContainsKey(image) == false)
                {
                    return;
                }

                bool empty = animatedImageHandlers[image] == null;
                if (empty)
                {
                    animatedImageHandlers.Remove(image);
                }
            }
        }

        /// <summary>
        /// Registers the image animation.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="eventHandler">The event handler.</param>
        public static void RegisterImageAnimation(Image image, EventHandler eventHandler)
        {
            // Throws KeyNotFoundException if the image was never registered through RegisterImage.
            bool needCallBeginAnimate;
            lock (syncRoot)
            {
                EventHandler currentEventHandler = animatedImageHandlers[image];
                // Only the first handler starts ImageAnimator; later ones are just combined into
                // the delegate.
                needCallBeginAnimate = currentEventHandler == null;

                animatedImageHandlers[image] =
                    currentEventHandler + eventHandler;
            }

            // ImageAnimator raises frame changes under its own lock, and the frame callback takes
            // syncRoot, so ImageAnimator is called outside syncRoot.
            if (needCallBeginAnimate)
            {
                ImageAnimator.Animate(image, raiseAnimateEventHandlers);
            }
        }

        /// <summary>
        /// Unregisters the image animation.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="eventHandler">The event handler.</param>
        /// <exception cref="System.InvalidOperationException"/>
        public static void UnregisterImageAnimation(Image image, EventHandler eventHandler)
        {
            EventHandler currentEventHandler;
            lock (syncRoot)
            {
                currentEventHandler = animatedImageHandlers[image];
                if (currentEventHandler == null)
                {
                    // Removing a handler from an image that has none is treated as a caller error.
                    throw new InvalidOperationException();
                }

                currentEventHandler -= eventHandler;

                animatedImageHandlers[image] = currentEventHandler;
            }

            // Delegate subtraction gives null once the last handler is gone, and that is when
            // animation stops.
            if (currentEventHandler == null)
            {
                ImageAnimator.StopAnimate(image, raiseAnimateEventHandlers);
            }
        }

        /// <summary>
        /// Called by ImageAnimator for each frame change; advances frames, then notifies all
        /// handlers with a null sender.
        /// </summary>
        private static void raiseAnimateEventHandlers(object sender, EventArgs args)
        {
            Image image = (Image)sender;
            EventHandler eventHandler;
            lock (syncRoot)
            {
                eventHandler = animatedImageHandlers[image];
            }
            if (eventHandler != null)
            {
                ImageAnimator.UpdateFrames();
                eventHandler(null, EventArgs.Empty);
            }
        }
    }
}
