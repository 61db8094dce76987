// Stand-in for the Microsoft XNA Framework 4.0 (not served by any registry): XNAHelper names these namespaces in its
// using lines and calls nothing in them.
namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
    }
}
