// Stand-in for the engine's UI module (UnityEngine.UI): images that hold a colour or a texture.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }
}
