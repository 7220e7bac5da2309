using UnityEngine;

/// <summary>
/// On the object tagged "manager": hides the plates when a level begins, then brings up those that
/// take a type this level and tells the bin which types they take.
/// </summary>
public class SP_BoxManager : SCGameBase
{
    public SP_Box[] boxs;
    public SP_Box trash;

    public void RestoreData()
    {
        foreach (SP_Box b in boxs)
        {
            b.Hide();
        }
        trash.SetPlateTypes(new int[] { });
    }

    public void MSGInitstanceQueue(int[] types)
    {
        for (int i = 0; i < boxs.Length && i < types.Length; i++)
        {
            if (types[i] != -1)
            {
                boxs[i].Show(types[i]);
            }
        }
        trash.SetPlateTypes(types);
    }
}
