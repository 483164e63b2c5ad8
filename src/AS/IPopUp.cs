/*
 * Contract for a popup: it exposes its canvases and camera-dependent objects, offers register and
 * unregister hooks, and can be closed; IPopUpBase is an empty marker.
 */
using UnityEngine;

namespace AS
{
    public interface IPopUpBase
    {
    }

    public interface IPopUp : IPopUpBase
    {
        Canvas[] canvas { get; }
        GameObject[] cameraDependencyObjectList { get; }
        void AddPopUpIInterface();
        void RemovePopUpIInterface();
        void ClosePopUp(bool isUnconditional = false);
    }
}
