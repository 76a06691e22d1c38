namespace Alvario.Modules.Core
{
    /// <summary>
    /// OnRegister runs at registration and OnGameInitialized runs afterwards, both driven by
    /// ModuleManager.
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// Must be called, so that the module is properly registered in the ModuleManager.
        /// Do not call manually!! This will be done automatically.
        /// </summary>
        void OnRegister();

        /// <summary>
        /// Is called by the ModuleManager after the game is initialized.
        /// Use this method to do further initialization after the game is initialized.
        /// </summary>
        void OnGameInitialized();

        void Dispose();
    }
}
