using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 点击区域判定
/// </summary>
public class CustomButtinArea : Image
{
    /// <summary>
    /// Needs a PolygonCollider2D on this object; clicks outside its outline pass through.
    /// </summary>
    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        // 检查点击区域是否在碰撞体盒子内
        return GetComponent<PolygonCollider2D>().OverlapPoint(screenPoint);
    }
}
