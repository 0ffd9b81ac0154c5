/*
 * Places this transform at the screen position of a world point, so that a UI element follows a 3D
 * location. Assigning worldPosition recomputes the placement immediately, and UpdatePosition can
 * be called again when the camera moves. The main camera, the parent UIRoot and its pixel scale
 * are each looked up lazily and cached.
 */
using UnityEngine;
using Share;

public class GUI_WorldToScreenPointObject : MonoBehaviour
{
    protected Transform myTransform;

    private UIRoot _root;
    private float _rootFactor = 0;
    private Vector3 _worldPosition;
    private Camera _camera;

    protected virtual void Awake()
    {
        myTransform = base.transform;
    }

    private UIRoot myUIRoot
    {
        get
        {
            if (_root == null)
            {
                _root = NGUITools.FindInParents<UIRoot>(base.gameObject);
            }
            return _root;
        }
    }

    private float rootFactor
    {
        get
        {
            // Zero means the factor has not been read yet, so it is looked up again until a
            // non-zero value is cached.
            if (_rootFactor == 0)
            {
                _rootFactor = myUIRoot.pixelSizeAdjustment;
            }
            return _rootFactor;
        }
    }

    public Vector3 worldPosition
    {
        get
        {
            return _worldPosition;
        }
        set
        {
            _worldPosition = value;
            UpdatePosition();
        }
    }

    private Camera myCamera
    {
        get
        {
            if (_camera == null)
            {
                _camera = Camera.main;
            }
            return _camera;
        }
    }

    public void UpdatePosition()
    {
        var pos = myCamera.WorldToScreenPoint(worldPosition);
        pos.z = 0;

        // This scales screen pixels into UIRoot units. For example, a screen point of (640, 360)
        // with a factor of 1.5 gives a local position of (960, 540, 0).
        pos *= rootFactor;

        myTransform.localPosition = pos;
    }
}
