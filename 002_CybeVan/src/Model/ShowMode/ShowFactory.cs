/*
 * Maps a ShowMode to a new Show: Scale gives a ScaleShow and DepthShow gives a DepthShow, each a
 * fresh instance per call, while Node yields null.
 */
namespace CybeVan.Model.ShowMode
{
    public class ShowFactory
    {
        public enum ShowMode
        {
            Node,
            Scale,
            DepthShow
        }

        public static Show Get(ShowMode mode)
        {
            switch (mode)
            {
                case ShowMode.Scale:
                    return new ScaleShow();
                case ShowMode.DepthShow:
                    return new DepthShow();
            }
            return null;
        }
    }
}
