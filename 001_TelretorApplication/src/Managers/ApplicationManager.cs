using System;
using System.Collections.Generic;

namespace Telretor.Application.Managers
{
    /// <summary>
    /// The game's entry point: the framework's managers, then the game's, in the order that their
    /// data needs. StatesManager comes last: its ApplicationStarted handler makes the first state
    /// change, which resets every other manager.
    /// </summary>
    public class ApplicationManager : Telretor.Managers.ApplicationManager
    {
        protected override List<Type> GetInitializers() => new List<Type>
        {
            typeof(SettingsManager),
            typeof(UpdatesManager),
            typeof(CombineManager),
            typeof(ItemsManager),
            typeof(ColorsManager),
            typeof(CounterManager),
            typeof(MissionsManager),
            typeof(LevelsManager),
            typeof(SchemesManager),
            typeof(ShadersManager),
            typeof(ElementsManager),
            typeof(DecorationsManager),
            typeof(PlatesManager),
            typeof(PlayerManager),
            typeof(CharactersManager),
            typeof(StreakManager),
            typeof(SlowmotionManager),
            typeof(GravityManager),
            typeof(MusicManager),
            typeof(SoundManager),
            typeof(VibrationManager),
            typeof(SceneManager),
            typeof(StoreManager),
            typeof(InputManager),
            typeof(StatesManager),
        };

        protected override bool IsUsingAsyncInitialization() => true;
    }
}
