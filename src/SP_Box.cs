using UnityEngine;

/// <summary>
/// A plate, or the bin. A plate takes the food of boxTYPE (-1: none this level) and opens while a
/// shape is held over it; the bin takes the food that no plate in play takes.
/// </summary>
public class SP_Box : SCGameBase
{
    public int boxTYPE = -1;
    public bool isTrash;

    private Vector3 showPosition;
    private Vector3 srcScale;
    private int[] plateTypes = { };

    void Awake()
    {
        showPosition = transform.position;
        srcScale = transform.localScale;
    }

    public bool IsHitTrashType(int key)
    {
        return isTrash && System.Array.IndexOf(plateTypes, key) < 0;
    }

    // 记录盘子所放的类型
    public void SetPlateTypes(int[] types)
    {
        plateTypes = types;
    }

    // 盘子回到屏幕外
    public void Hide()
    {
        boxTYPE = -1;
        transform.position = showPosition - new Vector3(0, 800, 0);
    }

    // 盘子弹出
    public void Show(int type)
    {
        boxTYPE = type;
        iTween.MoveTo(gameObject, iTween.Hash("position", showPosition, "time", 0.5f, "easetype", iTween.EaseType.linear));
        SP_Sound.hezi_tanchu();
    }

    public void MSGOnTriggerEnter(Collider c)
    {
        transform.localScale = srcScale * 1.2f;
        SP_Sound.hezi_dakai();
    }

    public void MSGnTriggerExit(Collider c)
    {
        transform.localScale = srcScale;
    }

    public void MSGSomeThingShapeHitSelf()
    {
        transform.localScale = srcScale;
    }
}
