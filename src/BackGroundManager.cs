/*
 * Keeps a mountain row and a furniture row under the background head: Start places one of each
 * every Gap units, and each object passed to DoDestroyAndRemove is destroyed and replaced one Gap
 * beyond the rightmost of its kind, with a random Palette color.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackGroundManager : MonoBehaviour
{
    public static BackGroundManager Instance;

    public BackGroundHead BackGroundHead;
    public MountainObject MountainPrefab, FurniturePrefab;
    public Color[] Palette;
    /// <summary>
    /// With -12 and 4, Start places x = -12, -8, ..., 12, seven objects per row.
    /// </summary>
    public float DestroyLocalX = -12, Gap = 4;

    public List<MountainObject> Objects = new List<MountainObject>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Fills the view from DestroyLocalX to the same distance on the right.
        for (float x = DestroyLocalX; x <= -DestroyLocalX; x += Gap)
        {
            Spawn(MountainPrefab, x);
            Spawn(FurniturePrefab, x);
        }
    }

    void Spawn(MountainObject prefab, float x)
    {
        MountainObject obj = Instantiate(prefab.gameObject, Vector3.zero, Quaternion.identity).GetComponent<MountainObject>();
        obj.myTransform.parent = BackGroundHead.myTransform;
        obj.myTransform.localPosition = new Vector3(x, prefab.transform.localPosition.y, 0);
        obj.Init(Palette[Random.Range(0, Palette.Length)]);
        Objects.Add(obj);
    }

    // Every removed object is replaced by one of the same kind at the right end.
    public void DoDestroyAndRemove(MountainObject obj)
    {
        Objects.Remove(obj);
        Destroy(obj.gameObject);

        // The removed object is already out of Objects, and starting from DestroyLocalX means a
        // kind with none left restarts at -12 + 4 = -8.
        float rightX = DestroyLocalX;
        foreach (MountainObject other in Objects)
        {
            if (other.isFurniture == obj.isFurniture)
                rightX = Mathf.Max(rightX, other.myTransform.localPosition.x);
        }

        Spawn(obj.isFurniture ? FurniturePrefab : MountainPrefab, rightX + Gap);
    }
}
