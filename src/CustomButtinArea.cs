/*
 * Limits which clicks hit this Image to points inside the PolygonCollider2D on its own GameObject.
 */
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
    /// Needs a PolygonCollider2D on the same GameObject; only world x and y are tested, so depth is
    /// dropped.
    /// </summary>
    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        // 屏幕坐标先经事件相机转为世界坐标
        Vector3 worldPoint;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPoint, eventCamera, out worldPoint);
        // 检查点击区域是否在碰撞体盒子内
        return GetComponent<PolygonCollider2D>().OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
    }
}
