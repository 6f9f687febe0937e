/*
 * A Node subclass that adds no members or behaviour of its own.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class DirectionalMain : Node
    {
        #region Methods

        #endregion

        #region EventHandlers



        #endregion
    }
}
