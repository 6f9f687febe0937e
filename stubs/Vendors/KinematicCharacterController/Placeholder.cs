// Stand-in for the KinematicCharacterController package: the game only imports the namespace.
namespace KinematicCharacterController
{
    // Placeholder: a C# namespace must hold a type to exist for `using`.
    internal class Placeholder
    {
    }
}
