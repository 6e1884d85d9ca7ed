using System;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils;

namespace RentaZo.Common.Async
{
    /// <summary>
    /// Utility class that provides additional methods and constructors to the Lazy class.
    /// </summary>
    public class LazyEx<T> : Lazy<T>
    {
        /// <summary>
        /// Constructs a new LazyEx for an instance with default construction.
        /// Valid for every type with a default constructor.
        /// You will still have to specify the generic type because of 
        /// how generic static methods work
        /// </summary>
        public LazyEx()
            : base()
        {}

        /// <summary>
        /// Constructs a new LazyEx for an instance with default construction.
        /// Valid for every type with a default constructor.
        /// You will still have to specify the generic type because of 
        /// how generic static methods work
        /// </summary>
        public LazyEx(bool isThreadSafe)
            : base(isThreadSafe)
        { }

        /// <summary>
        /// Constructs a new LazyEx for an instance with default construction.
        /// Valid for every type with a default constructor.
        /// You will still have to specify the generic type because of 
        /// how generic static methods work
        /// </summary>
        public LazyEx(Func<T> valueFactory)
            : base(valueFactory)
        { }

        /// <summary>
        /// Constructs a new LazyEx for an instance with default construction.
        /// Valid for every type with a default constructor.
        /// You will still have to specify the generic type because of 
        /// how generic static methods work
        /// </summary>
        public LazyEx(LazyThreadSafetyMode threadSafetyMode)
            : base(threadSafetyMode)
        { }

        /// <summary>
        /// Constructs a new LazyEx for an instance with default construction.
        /// Valid for every type with a default constructor.
        /// You will still have to specify the generic type because of 
        /// how generic static methods work
        /// </summary>
        public LazyEx(Func<T> valueFactory, bool isThreadSafe)
            : base(valueFactory, isThreadSafe)
        { }

        /// <summary>
        /// Constructs a new LazyEx for an instance with default construction.
        /// Valid for every type with a default constructor.
        /// You will still have to specify the generic type because of 
        /// how generic static methods work
        /// </summary>
        public LazyEx(Func<T> valueFactory, LazyThreadSafetyMode threadSafetyMode)
            : base(valueFactory, threadSafetyMode)
        { }

        /// <summary>
        /// Constructs a new LazyEx from a value object (which may already exist or not)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static LazyEx<T> FromValue(T value)
        {
            LazyEx<T> result = new LazyEx<T>(() => value, LazyThreadSafetyMode.None);
            // Forces creation at once, so IsValueCreated is true from the start.
            result.EnsureCreated();
            return result;
        }

        /// <summary>
        /// Ensures that the lazy object has been created.
        /// Useful for lazy items that may have to be created in a separate context for instance,
        /// and the context in which the rest of the code will use it may not create it.
        /// </summary>
        public void EnsureCreated()
        {
            if (IsValueCreated)
            {
                return;
            }

            T o = Value;             // We don't want to store the reference if we're not using it. We want to destroy it quick if we can
                                     // If we can come up with a better way to create instances in Lazy<>
                                     // but I don't think this will be the case
                                     // Discussion:
                                     // http://stackoverflow.com/questions/7137112/want-to-access-param-outside-lazy-initializer
            if (o != null)
                 o.ToString();
        }

        /// <summary>
        /// Executes EnsureCreated() on a new task, and logs any thrown exceptions, 
        /// so the unobserved task exceptions are never reached.
        /// </summary>
        /// <returns></returns>
        public Task EnsureCreatedSafeAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    EnsureCreated();
                }
                catch (Exception ex)
                {
                    Log.WriteError("LazyEx.EnsureCreatedSafeAsync instantiation of the value failed.", ex);
                }
            });
        }
    }
}
