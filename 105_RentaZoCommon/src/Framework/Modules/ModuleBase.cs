/*
 * Gives add-in modules a fixed start-up and shut-down sequence. Initialize calls the registration
 * hooks in order: global configuration, project configuration, commands, document types, then
 * custom items. Cleanup calls the unregister hook and then disposes. Every hook is empty by
 * default, so a subclass overrides only the ones it needs.
 */
using System;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.Common.Framework.Modules
{
  public abstract class ModuleBase : RentaZo.Addins.Common.Framework.IModule, IDisposable
  {
    protected bool disposed;

    public void Dispose()
    {
      this.disposeHelper(true);
      GC.SuppressFinalize((object) this);
    }

    ~ModuleBase() => this.disposeHelper(false);

    private void disposeHelper(bool disposing)
    {
      // The disposed flag makes dispose(bool) run at most once, whether it is reached through
      // Dispose, Cleanup or the finalizer.
      if (!this.disposed)
        this.dispose(disposing);
      this.disposed = true;
    }

    public bool IsActivated => true;

    public void Initialize(IModuleEnvironment env) => this.registerContainedServices();

    public void Cleanup()
    {
      this.unregisterContainedServices();
      this.Dispose();
    }

    private void registerContainedServices()
    {
      this.registerGlobalConfigurationItems();
      this.registerProjectConfigurationItems();
      // A NullReferenceException from registerCommands is swallowed, so document types and custom
      // items still get registered; any other exception propagates.
      try
      {
        this.registerCommands();
      }
      catch (NullReferenceException ex)
      {
      }
      this.registerDocmentTypes();
      this.registerCustom();
    }

    protected virtual void registerGlobalConfigurationItems()
    {
    }

    protected virtual void registerProjectConfigurationItems()
    {
    }

    protected virtual void registerCommands()
    {
    }

    protected virtual void registerDocmentTypes()
    {
    }

    protected virtual void registerCustom()
    {
    }

    protected virtual void unregisterContainedServices()
    {
    }

    protected virtual void dispose(bool disposing)
    {
    }
  }
}
