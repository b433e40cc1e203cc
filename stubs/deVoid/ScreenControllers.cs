// Stand-in for deVoid UI Framework (deVoid.UIFramework): the screen controller interfaces.
namespace deVoid.UIFramework
{
    public interface IUIScreenController
    {
        string ScreenId { get; set; }
        bool IsVisible { get; }
        void Hide();
    }

    public interface IWindowController : IUIScreenController
    {
        void Show(IWindowProperties properties = null);
    }

    public interface IPanelController : IUIScreenController
    {
    }
}
