// Stand-in for TextMesh Pro (TMPro): the game only imports the namespace.
namespace TMPro
{
    // Placeholder: a C# namespace must hold a type to exist for `using`.
    internal class Placeholder
    {
    }
}
