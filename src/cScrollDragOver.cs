/*
 * When the pointer leaves a parts list item with the left button held, placing that part on the
 * field starts. List scrolling is turned off so the drag moves the new part.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class cScrollDragOver : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public cSceneEditMap scene;
    public GameObject obj;
    public cSceneEditMap.BuildParts parts;

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {

        if (!scene.checkBuildObjectLoaded())
            return;

        if (!Input.GetMouseButton(0))
            return;

        // Exits into the bottom 64 pixels are ignored.
        if (Input.mousePosition.y < 64f)
            return;

        // m_TriggerDragObjectBuild makes the start happen once per drag.
        if (scene.m_TriggerDragObjectBuild != true)
        {
            cSystem.EditMapCameraMgr.m_selectedGameObject = null;
            scene.setPaneltoFieldParts(parts,true);
            scene.m_TriggerDragObjectBuild = true;
            scene.m_panelListBase.GetComponent<ScrollRect>().enabled = false;
            cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = true;
            scene.setBuildColliderFlag(true);
        }
    }
}
