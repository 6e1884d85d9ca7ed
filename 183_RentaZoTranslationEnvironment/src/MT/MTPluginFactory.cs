/*
 * Adapts two versions of the plugin director interface, and the engines they create, to the common
 * IMTPlugin and IMTEngine contracts. Create chooses the wrapper from the argument's type:
 * MTPlugin1 for IPluginDirector and MTPlugin2 for IPluginDirector2. Members that both versions
 * share live in generic base classes that forward to the wrapped director or engine. The versioned
 * subclasses supply what differs: how engines are created, how the options form is found by
 * reflection, and what parallelism and session kinds exist. Each wrapper's CreateEngine wraps the
 * director's engine and gives it a back reference to the plugin wrapper.
 */
using System;
using System.Drawing;
using System.Linq;
using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.TranslationEnvironment.MT
{
    /// <summary>
    /// Factory that wraps the MT plugin-interface versions
    /// (IPluginDirector, IPluginDirector2) behind a uniform contract.
    /// </summary>
    public static class MTPluginFactory
    {
        /// <summary>
        /// The overload is chosen from the argument's compile-time type, so a director held in an
        /// IPluginDirector variable gets the version-1 wrapper even if its object also implements
        /// IPluginDirector2.
        /// </summary>
        public static IMTPlugin Create(IPluginDirector director)
            => new MTPlugin1(director);

        public static IMTPlugin Create(IPluginDirector2 director)
            => new MTPlugin2(director);

        // ===================================================================
        //  MTPlugin base — shared by all plugin-interface versions
        // ===================================================================
        private abstract class MTPluginBase<TPluginDirector> : IMTPlugin
        where TPluginDirector : IPluginDirectorCommon
        {
            /// <summary>
            /// The wrapped director; every forwarding member of both subclasses reads it.
            /// </summary>
            protected readonly TPluginDirector Director;

            protected MTPluginBase(TPluginDirector director) => Director = director;

            /// <summary>
            /// This is a hard cast, so a director that is not an IModule throws here. Dispose below
            /// uses a soft cast instead.
            /// </summary>
            public bool IsActivated => ((IModule)Director).IsActivated;
            public abstract bool IsConfigured { get; }
            /// <summary>
            /// These three text members tolerate a null director and give empty strings; the other
            /// members dereference Director directly.
            /// </summary>
            public string PluginID => Director?.PluginID ?? string.Empty;
            public string FriendlyName => Director?.FriendlyName ?? string.Empty;
            public string CopyrightText => Director?.CopyrightText ?? string.Empty;

            public abstract PluginSettings ShowOptionsForm(
                object parentForm,
                PluginSettings settings,
                Func<string, string, object> customControlFactory);

            /// <summary>
            /// Cleanup runs only when the director is an IModule; otherwise disposing does nothing.
            /// </summary>
            public void Dispose()
                => (Director as IModule)?.Cleanup();

            public abstract IMTEngine CreateEngine(CreateEngineParams args);

            /// <summary>
            /// The environment is handed straight to the director; the wrapper keeps no copy of it.
            /// </summary>
            public void SetEnvironment(IEnvironment env)
                => Director.Environment = env;

            public bool InteractiveLookupSupported => Director.InteractiveSupported;
            public bool BatchLookupSupported => Director.BatchSupported;
            public Image Icon => Director.DisplayIcon;

            public abstract bool SupportsStoringTranslation { get; }

            /// <summary>
            /// Gives null when the director does not implement IPluginSettingsMigrator.
            /// </summary>
            public IPluginSettingsMigrator TryGetSettingsMigrator()
                => Director as IPluginSettingsMigrator;

            /// <summary>
            /// Both overloads answer false by default; each subclass overrides the one its director
            /// version can answer.
            /// </summary>
            public virtual bool IsLanguagePairSupported(string srcLangCode, string trgLangCode)
                => false;

            public virtual bool IsLanguagePairSupported(LanguagePairSupportedParams args)
                => false;

            public virtual bool SupportFuzzyForwarding => false;

            /// <summary>
            /// Only MTPlugin2 forwards capability queries, so a version-1 plugin reports no
            /// capabilities.
            /// </summary>
            public virtual bool HasCapability(string what) => false;
        }

        // ===================================================================
        //  IPluginDirector — original interface (no parallelism)
        // ===================================================================
        private class MTPlugin1 : MTPluginBase<IPluginDirector>
        {
            public MTPlugin1(IPluginDirector director) : base(director) { }

            public override bool SupportsStoringTranslation => false;

            /// <summary>
            /// Only the two language codes from args reach a version-1 director; the engine it
            /// returns is wrapped as MTEngine1.
            /// </summary>
            public override IMTEngine CreateEngine(CreateEngineParams args)
                => new MTEngine1(this, Director.CreateEngine(args.SourceLangCode, args.TargetLangCode));

            /// <summary>
            /// Configuration state comes from a hard cast to IModuleEx and throws for a director
            /// that lacks it.
            /// </summary>
            public override bool IsConfigured => ((IModuleEx)Director).PluginConfigured;

            public override bool IsLanguagePairSupported(string srcLangCode, string trgLangCode)
                => Director.IsLanguagePairSupported(srcLangCode, trgLangCode);

            // The managers ask by the parameter object: an older director answers by its two codes.
            public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
                => Director.IsLanguagePairSupported(args.SourceLangCode, args.TargetLangCode);

            public override PluginSettings ShowOptionsForm(
                object parentForm, PluginSettings settings,
                Func<string, string, object> customControlFactory)
            {
                // The public method is found by name. GetMethod throws if several overloads share
                // that name, and a null result makes Invoke throw. Only parentForm is passed, so
                // settings and customControlFactory are ignored.
                var okToClose = Director.GetType().GetMethod("ShowOptionsForm");
                okToClose.Invoke(Director, new[] { parentForm });
                // A version-1 director returns no settings through this wrapper, so callers always
                // receive null here.
                return null;
            }
        }

        // ===================================================================
        //  IPluginDirector2 — parallelism + capability support
        // ===================================================================
        private class MTPlugin2 : MTPluginBase<IPluginDirector2>
        {
            public MTPlugin2(IPluginDirector2 director) : base(director) { }

            public override bool SupportsStoringTranslation
                => Director.StoringTranslationSupported;

            public override IMTEngine CreateEngine(CreateEngineParams args)
                => new MTEngine2(this, Director.CreateEngine(args));

            /// <summary>
            /// Version-2 plugins are always reported as configured.
            /// </summary>
            public override bool IsConfigured => true;

            public override bool HasCapability(string what)
                => Director.HasCapability(what);

            public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
                => Director.IsLanguagePairSupported(args);

            public override PluginSettings ShowOptionsForm(
                object parentForm, PluginSettings settings,
                Func<string, string, object> customControlFactory)
            {
                // Collects every public method named EditOptions, whatever its parameter count.
                var methods = Director.GetType().GetMethods()
                    .Where(m => m.Name.Equals("EditOptions"));

                // The three-parameter form (parentForm, settings, customControlFactory) wins when
                // it exists; otherwise the two-parameter form is used. If neither exists, First
                // throws, and a return value that is not PluginSettings becomes null through the
                // as cast.
                return methods.Any(m => m.GetParameters().Length == 3)
                    ? (methods.First(m => m.GetParameters().Length == 3)
                        .Invoke(Director, new object[] { parentForm, settings, customControlFactory })
                      as PluginSettings)
                    : (methods.First(m => m.GetParameters().Length == 2)
                        .Invoke(Director, new object[] { parentForm, settings })
                      as PluginSettings);
            }

            public override bool SupportFuzzyForwarding => Director.SupportFuzzyForwarding;
        }

        // ===================================================================
        //  MTEngineBase — shared engine wrapper
        // ===================================================================
        private abstract class MTEngineBase<TEngine> : IMTEngine
            where TEngine : IEngineCommon
        {
            /// <summary>
            /// The wrapped engine; Dispose below disposes it.
            /// </summary>
            protected readonly TEngine Engine;
            /// <summary>
            /// Back reference to the plugin wrapper that created this engine.
            /// </summary>
            public IMTPlugin Plugin { get; private set; }

            protected MTEngineBase(IMTPlugin plugin, TEngine engine)
            {
                Plugin = plugin;
                Engine = engine;
            }

            public bool SupportsFuzzyCorrection => Engine.SupportsFuzzyCorrection;
            public Image SmallIcon => Engine.SmallIcon;

            public void SetProperty(string key, string value)
                => Engine.SetProperty(key, value);

            public abstract ISession CreateLookupSession();
            public abstract ISessionForStoringTranslations CreateStoreTranslationSession();
            public abstract IRichSession CreateRichLookupSession();
            public abstract void SetCustomMaxDegreeOfParallelism(int value);
            public abstract int MaxDegreeOfParallelism { get; }
            public void Dispose() => Engine.Dispose();
        }

        // ===================================================================
        //  IEngine — original engine (single-threaded)
        // ===================================================================
        private class MTEngine1 : MTEngineBase<IEngine>
        {
            public MTEngine1(IMTPlugin plugin, IEngine engine) : base(plugin, engine) { }
            /// <summary>
            /// A version-1 engine offers only plain lookup sessions. Every member here except
            /// CreateLookupSession throws NotSupportedException, so callers must not query
            /// parallelism or open rich or store sessions on it.
            /// </summary>
            public override int MaxDegreeOfParallelism => throw new NotSupportedException();
            /// <summary>
            /// The older engine's CreateSession serves as the lookup session.
            /// </summary>
            public override ISession CreateLookupSession() => Engine.CreateSession();
            public override IRichSession CreateRichLookupSession() => throw new NotSupportedException();
            public override ISessionForStoringTranslations CreateStoreTranslationSession()
                => throw new NotSupportedException();
            public override void SetCustomMaxDegreeOfParallelism(int value)
                => throw new NotSupportedException();
        }

        // ===================================================================
        //  IEngine2 — supports parallelism + rich sessions + storing
        // ===================================================================
        private class MTEngine2 : MTEngineBase<IEngine2>
        {
            public MTEngine2(IMTPlugin plugin, IEngine2 engine) : base(plugin, engine) { }
            public override ISession CreateLookupSession() => Engine.CreateLookupSession();
            public override IRichSession CreateRichLookupSession() => Engine.CreateRichLookupSession();
            public override ISessionForStoringTranslations CreateStoreTranslationSession()
                => Engine.CreateStoreTranslationSession();
            /// <summary>
            /// Zero means that no custom value has been set.
            /// </summary>
            private int customMaxDegreeOfParallelism { get; set; } = 0;
            public override void SetCustomMaxDegreeOfParallelism(int value)
            {
                // The value is stored without checks; zero or negative values leave the getter on
                // its fallback path.
                customMaxDegreeOfParallelism = value; 
            }

            public override int MaxDegreeOfParallelism 
            { 
                get 
                {                 
                    if (customMaxDegreeOfParallelism > 0) 
                    {
                        //MTSettings MaxDegreeOfParallelism overrides default IParallelEngine.MaxDegreeOfParallelism
                        return customMaxDegreeOfParallelism; 
                    }
                    // Without a custom value, an IParallelEngine supplies the degree and any other
                    // engine gets 1. For example, custom 4 gives 4; custom 0 with a parallel
                    // engine that reports 8 gives 8; custom -2 with a non-parallel engine gives 1.
                    IParallelEngine parallelEngine = Engine as IParallelEngine;
                    return parallelEngine?.MaxDegreeOfParallelism ?? 1; 
                } 
            }
        }
    }
}
