// Stand-in for the Microsoft XNA Framework 3.1, not the real one. The project only names these namespaces in
// `using` lines; each holds one empty type of XNA's so that the namespace exists.
namespace Microsoft.Xna.Framework.Audio
{
    public sealed class SoundEffect { }
}

namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer { }
}

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer { }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide { }
}
