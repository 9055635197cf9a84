/*
 * User-control contract that returns an object array of controls.
 */
namespace Multilingual
{
    public interface IMultilingualUserControl
    {
        object[] MultilingualControls();
    }
}
