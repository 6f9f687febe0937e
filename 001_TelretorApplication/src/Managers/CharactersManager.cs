using System.Collections.Generic;
using Telretor.Application.Entities;
using Telretor.Entities;
using Telretor.Managers;

namespace Telretor.Application.Managers
{
    /// <summary>
    /// Ranks the player and the bots by the distance that they travelled, and puts the bots on
    /// the start plate of every race. Only race mode has bots.
    /// </summary>
    public static class CharactersManager
    {
        /// <summary>
        /// Ordered by place: index 0 is the leader.
        /// </summary>
        static List<Character> characters;

        public static void Initialize()
        {
            characters = new List<Character>();

            Subscribe();
        }

        static void Subscribe()
        {
            Events.Reset += OnReset;
            Events.Update += OnUpdate;
            Events.CharacterCreated += OnCharacterCreated;
            Events.CharacterDestroyed += OnCharacterDestroyed;
            Events.GameModeChangedToNormal += OnGameModeChangedToNormal;
            Events.GameModeChangedToEndless += OnGameModeChangedToEndless;
        }

        /// <summary>
        /// Runs after PlayerManager's reset, so the player already stands on the new start plate.
        /// </summary>
        static void OnReset()
        {
            DestroyBots();

            if (LevelsManager.GetGameMode() == LevelsManager.GameMode.Normal)
            {
                CreateBots();
            }
        }

        static void OnGameModeChangedToNormal()
        {
            CreateBots();
        }

        static void OnGameModeChangedToEndless()
        {
            DestroyBots();
        }

        static void OnCharacterCreated(Character character)
        {
            if (character is Player || character is Bot)
            {
                characters.Add(character);
            }
        }

        static void OnCharacterDestroyed(Character character)
        {
            characters.Remove(character);
        }

        /// <summary>
        /// One pass a frame: whoever has gone further than the character one place ahead takes
        /// its place, so a character climbs at most one place a frame and each swap is raised. A
        /// finished character keeps its place.
        /// </summary>
        static void OnUpdate()
        {
            for (int i = 1; i < characters.Count; i++)
            {
                Character first = characters[i];
                Character second = characters[i - 1];

                if (first.GetDistance() > second.GetDistance() && second.GetState() != Character.CharacterState.Finish)
                {
                    characters[i - 1] = first;
                    characters[i] = second;

                    Events.OnCharactersPlaceChanged(first, second, i - 1);
                }
            }
        }

        /// <summary>
        /// As many bots race as their pool keeps ready. They stand 2 units along the start plate
        /// like the player, alternately right and left of it, one lane further out every pair.
        /// </summary>
        static void CreateBots()
        {
            Plate plate = PlatesManager.currentStartPlate;
            int count = PoolsManager.GetPool<Bot>().GetReference().GetPoolStartElementsCount();
            float lane = plate.GetPlateWidth() / (count + 2);

            for (int i = 0; i < count; i++)
            {
                Bot bot = PoolsManager.CreateElement<Bot>();

                bot.SetParent(plate, false);
                bot.SetPosition((i / 2 + 1) * lane * (i % 2 == 0 ? 1 : -1), 0.0d, 2.0d);
                bot.SetParent(null, true);
            }
        }

        static void DestroyBots()
        {
            foreach (Bot bot in PoolsManager.GetPoolActiveElements<Bot>())
            {
                bot.Destroy();
            }
        }

        public static int GetCharacterPlace(Character character)
        {
            return characters.IndexOf(character);
        }

        public static Character GetCharacter(int place)
        {
            return characters[place];
        }
    }
}
