/*
 * A Node marked IRemovable with no members of its own.
 */
using UnityEngine;

namespace Telretor.Entities
{
    using Tools;
    using Audio;

    public class Canvas : Node, IRemovable
    {
    }
}
