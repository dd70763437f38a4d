/*
 * Builds a screen dock for a tree of GUIEd_Object children and draws its outline in the editor.
 * Start can keep the component across scene loads, then runs Refresh, and in play mode registers
 * the dock with the layout facade. Refresh creates the dock from a small XML string. It then walks
 * the child transforms depth-first, refreshing each GUIEd_Object against its nearest refreshed
 * ancestor's object and the GUI camera. Static helpers map normalized rectangles with a top-left
 * origin into the orthographic camera's world space for gizmo lines.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIEd_Screen : MonoBehaviour
{
    public bool isActive = true;
    public bool interactive = true;

    public string localisationRoot = string.Empty;

    public bool dontDestroyOnLoad = true;

    public bool overlay;
    public bool modal;
    public bool solo;

    public GUIScreenDock _object;

    public GameObject renderObject;

    private Camera _guiCamera;

    private void Start()
    {
        if (dontDestroyOnLoad)
        {
            if (Application.isPlaying)
                DontDestroyOnLoad(this);
        }
        Refresh();
        if (Application.isPlaying)
            Facades<GUILayoutFacade>.Instance.AddScreenDock(_object);
    }

    public Camera GuiCamera
    {
        get
        {
            // The camera is cached once found. In play mode it is looked up by name from the
            // render facade. In the editor it comes from the parent's GUIEd_Layout. With no parent
            // it returns null without caching, so a later call tries again.
            if (_guiCamera == null)
            {
                if (Application.isPlaying)
                    _guiCamera = Facades<GUIRenderFacade>.Instance.GetCamera("gui00");
                else
                {
                    if (transform.parent == null)
                        return null;
                    _guiCamera = transform.parent.GetComponent<GUIEd_Layout>().GuiCamera;
                }
            }
            return _guiCamera;
        }
    }

    public GUIEd_Object GetGUIObject(string path)
    {
        // The path is relative to this transform. The result is null when no such child exists or
        // the child has no GUIEd_Object.
        Transform child = transform.Find(path);
        if (child == null)
            return null;
        return child.gameObject.GetComponent<GUIEd_Object>();
    }

    public void Refresh()
    {
        if (gameObject != null && transform != null)
        {
            // The dock must exist before the children refresh, because top-level children use it
            // as their parent.
            CreateObject();

            Camera cam = GuiCamera;

            for (int i = 0, count = transform.GetChildCount(); i < count; ++i)
            {
                Transform r = transform.GetChild(i);
                if (r != null)
                {
                    GUIEd_Object o = r.GetComponent<GUIEd_Object>();
                    // A child without a GUIEd_Object is skipped together with its whole subtree.
                    if (o != null)
                    {
                        o.Refresh(cam, _object);
                        RefreshChildren(r, o._object, cam);
                    }
                }
            }

            renderObject = _object.gameObject;

            // In play mode the dock object is switched off after being built.
            if (Application.isPlaying)
                _object.active = false;
        }
    }

    public void SendRefreshMessage()
    {
        gameObject.SendMessage("OnRefresh");
    }

    /// <summary>
    /// Each child is refreshed against the object of the nearest ancestor that has a GUIEd_Object,
    /// then recursed with its own object as the new parent.
    /// </summary>
    private void RefreshChildren(Transform t, DeepThought.Neuron parent, Camera camera_)
    {
        for (int i = 0, count = t.GetChildCount(); i < count; ++i)
        {
            Transform r = t.GetChild(i);
            GUIEd_Object o = r.GetComponent<GUIEd_Object>();
            if (o != null)
            {
                o.Refresh(camera_, parent);
                RefreshChildren(r, o._object, camera_);
            }
        }
    }

    private void CreateObject()
    {
        // In play mode an existing dock is reused. In the editor a fresh dock is generated on
        // every call. "(Clone)" is stripped so that instances get the plain name.
        if (Application.isPlaying && _object != null)
            return;
        string xml = string.Format("<dock name=\"{0}\"/>", name.Replace("(Clone)", string.Empty));
        _object = DeepThought.Neuron.generate(xml, this) as GUIScreenDock;
    }

    public enum EditorDrawStyle
    {
        Box,
        BoxCross,
        Text,
        Screen
    }
    
    void OnDrawGizmos()
    {
        Camera cam = GuiCamera;
        if(_object != null)
            DrawGizmos(cam, _object.GetNormalizedScreenRect(ScreenSpace.TLOrigin), Color.red, EditorDrawStyle.Screen);
    }

    public static Rect GetWorldSpaceRectFromCamera(Camera camera, Rect rect)
    {
        if (camera == null)
        {
            // A null camera yields an empty rect at the origin.
            return Rect.MinMaxRect(0f, 0f, 0f, 0f);
        }
        // Example: orthographicSize 5 and aspect 2 give height 10, width 20, and top-left (-10,
        // 5). The rect (0.25, 0.5, 0.5, 0.2) maps to x -5, top y 0, size 10 by 2, and is stored
        // with y -2 as its bottom edge.
        float height = camera.orthographicSize * 2f;
        float width = height * camera.aspect;
        Vector2 topLeft = new Vector2(-(width * 0.5f), height * 0.5f);

        rect.x = topLeft.x + rect.x * width;
        rect.y = topLeft.y - rect.y * height;

        width *= rect.width;
        height *= rect.height;

        rect.Set(rect.x, rect.y - height, width, height);

        return rect;
    }

    public static void DrawGizmos(Camera camera, Rect bounds, Color color, EditorDrawStyle drawStyle)
    {
        if (camera == null)
            return;

        // Text outlines are drawn fainter than boxes and screens.
        if (drawStyle == EditorDrawStyle.Text)
            color.a *= 0.5f;
        else
            color.a *= 0.75f;

        Rect worldSpaceRectFromCamera = GetWorldSpaceRectFromCamera(camera, bounds);

        Vector3 bottomLeft, topRight, bottomRight, topLeft;
        
        Gizmos.color = color;

        // In Screen style the right and bottom edges are pulled in by one world unit.
        if (drawStyle == EditorDrawStyle.Screen)
        {
            bottomLeft = new Vector3(worldSpaceRectFromCamera.xMin, worldSpaceRectFromCamera.yMin + 1f, 0f);
            topRight = new Vector3(worldSpaceRectFromCamera.xMax - 1f, worldSpaceRectFromCamera.yMax, 0f);
            bottomRight = new Vector3(worldSpaceRectFromCamera.xMax - 1f, worldSpaceRectFromCamera.yMin + 1f, 0f);
            topLeft = new Vector3(worldSpaceRectFromCamera.xMin, worldSpaceRectFromCamera.yMax, 0f);
        }
        else
        {
            bottomLeft = new Vector3(worldSpaceRectFromCamera.xMin, worldSpaceRectFromCamera.yMin, 0f);
            topRight = new Vector3(worldSpaceRectFromCamera.xMax, worldSpaceRectFromCamera.yMax, 0f);
            bottomRight = new Vector3(worldSpaceRectFromCamera.xMax, worldSpaceRectFromCamera.yMin, 0f);
            topLeft = new Vector3(worldSpaceRectFromCamera.xMin, worldSpaceRectFromCamera.yMax, 0f);
        }
        Gizmos.DrawLine(bottomLeft, bottomRight);
        Gizmos.DrawLine(bottomRight, topRight);
        Gizmos.DrawLine(topRight, topLeft);
        Gizmos.DrawLine(topLeft, bottomLeft);

        if (drawStyle == EditorDrawStyle.BoxCross)
        {
            color.a *= 0.5f;

            Vector3 center = (bottomLeft + topRight) * 0.5f;
            // The cross has fixed half-arms of 9 world units, whatever the rect's size.
            Vector3 range = new Vector3(9, 9, 0f);
            Vector3 crossVector = center - range;
            Vector3 crossVector2 = center + range;

            Gizmos.DrawLine(crossVector, crossVector2);

            // Swapping the x offsets turns the first diagonal, from (-9,-9) to (+9,+9), into the
            // other one, from (+9,-9) to (-9,+9).
            crossVector.x += range.x * 2;
            crossVector2.x -= range.x * 2;

            Gizmos.DrawLine(crossVector, crossVector2);
        }
    }
}
