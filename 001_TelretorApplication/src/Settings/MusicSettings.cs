using UnityEngine;
using Telretor.Audio;

namespace Telretor.Application.Settings
{
    /// <summary>
    /// The game's music tracks; MusicManager plays one at random and never the same one twice in
    /// a row.
    /// </summary>
    [CreateAssetMenu(menuName = "Telretor/Application/MusicSettings")]
    public class MusicSettings : ScriptableObject
    {
        [Header("Music")]
        public Reference[] musics;
    }
}
