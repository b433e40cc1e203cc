// Stand-in for deVoid UI Framework (deVoid.UIFramework): the properties handed to a window.
using System;

namespace deVoid.UIFramework
{
    public interface IWindowProperties
    {
    }

    [Serializable]
    public class WindowProperties : IWindowProperties
    {
    }
}
