/*
 * Pooled EgyptRoof variant, adding nothing to the EgyptRoof base class.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class EgyptRoof3 : EgyptRoof, IPoolable { }
}
