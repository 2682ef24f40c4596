// Stand-in for 2D Toolkit (tk2d), the engine's UI and sprite toolkit: the members the scripts call.
using System;
using System.Linq;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;

    /// <summary>A tap: reaches the item only while it is enabled, active and its collider (if any) is on.</summary>
    public void SimulateClick()
    {
        Collider collider = GetComponent<Collider>();
        if (enabled && gameObject.activeInHierarchy && (collider == null || collider.enabled) && OnClick != null)
        {
            OnClick();
        }
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public Transform contentContainer;
    public float ContentLength;
    public float Value;

    /// <summary>How far below the top the lowest child of the content stands.</summary>
    public float MeasureContentLength()
    {
        float length = 0;
        for (int i = 0; i < contentContainer.childCount; i++)
        {
            length = Math.Max(length, -contentContainer.GetChild(i).localPosition.y);
        }
        return length;
    }
}

public class tk2dCamera : MonoBehaviour
{
    public int cullingMask = -1;

    public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }

    public static tk2dCamera CameraForLayer(int layer)
    {
        return FindObjectsOfType<tk2dCamera>().FirstOrDefault(c => c.enabled && (c.cullingMask & (1 << layer)) != 0);
    }
}
