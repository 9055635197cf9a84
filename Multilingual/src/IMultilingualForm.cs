/*
 * Form-level contract that returns an object array of controls.
 */
namespace Multilingual
{
    public interface IMultilingualForm
    {
        object[] MultilingualControls();
    }
}
