using System;
using System.Collections.Generic;
using Splat;

namespace iTimeKeep.Client
{
    /// <summary>
    /// https://github.com/paulcbetts/Splat
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Registers a new instance of T in a lazy fashion (the method won't be called until needed)
        /// <para>Only one instance of T will exist</para> 
        /// <para>The same instance will always be returned by Resolve: it is a singleton</para>
        /// <para>Example usage: Factory.RegisterLazySingleton(() => new CalculatorViewModel())</para>
        /// </summary>
        public static void RegisterLazySingleton<T>(Func<T> func)
        {
            // Only the first Resolve runs func; later calls get the same instance.
            Locator.CurrentMutable.RegisterLazySingleton(func);
        }
        /// <summary>
        /// Registers an existing instance of T as a singleton
        /// <para>The same instance will always be returned by Resolve: it is a singleton</para>
        /// </summary>
        public static void RegisterSingleton<T>(T instance)
        {
            // The instance passed here is handed out as is by every Resolve.
            Locator.CurrentMutable.RegisterConstant(instance);
        }
        /// <summary>
        /// Registers a new instance of type T within our dependency injection resolver
        /// <para>Example usage: Factory.Register(() => new CalculatorViewModel())</para>
        /// </summary>
        public static void Register<T>(Func<T> func)
        {
            // func runs again on each Resolve, so every call gets a new instance.
            Locator.CurrentMutable.Register(func);
        }

        /// <summary>
        /// Resolves an instance of T.
        /// <para>It will either return the same instance for singletons or a new instance for non singletons</para>
        /// </summary>
        public static T Resolve<T>()
        {
            // Returns the most recently registered service for T, or the type's default when
            // nothing is registered.
            return Locator.Current.GetService<T>();
        }

        /// <summary>
        /// Returns every registration for T, not just the last one.
        /// </summary>
        public static IEnumerable<T> ResolveAll<T>()
        {
            return Locator.Current.GetServices<T>();
        }
    }
}
