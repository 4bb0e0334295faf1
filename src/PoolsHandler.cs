/*
 * Keeps six object pools, one per prefab slot in poolObjects, so gameplay code can reuse inactive
 * instances instead of creating and destroying them. Awake publishes the component through the
 * static Instance. Start then builds an empty holder object for each pool and prewarms totalNeed
 * inactive copies under it. Spawn hands out the first idle copy of a pool, placed and activated,
 * and Despawn puts it back into that pool's list, inactive and under its holder. Pool ids passed
 * to both methods run from 1 to 6 and map to poolObjects indexes 0 to 5.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolsHandler : MonoBehaviour
{

    /// <summary>
    /// Prefabs to pool. Start and Spawn read indexes 0 through 5, so the array needs at least six
    /// entries.
    /// </summary>
    public GameObject[] poolObjects;

    /// <summary>
    /// Empty holder objects, one per pool, created in Start. Each is the parent of every instance
    /// of its pool, both when the instance is created and when it is despawned.
    /// </summary>
    private GameObject pool1;
    private GameObject pool2;
    private GameObject pool3;
    private GameObject pool4;
    private GameObject pool5;
    private GameObject pool6;

    /// <summary>
    /// Set in Awake so other scripts can reach the pools; if several PoolsHandler components exist,
    /// the one that woke last is kept.
    /// </summary>
    public static PoolsHandler Instance;


    /// <summary>
    /// Number of inactive copies created per pool in Start; with the default of 50, the six pools
    /// start with 300 objects in total.
    /// </summary>
    public int totalNeed = 50;

    /// <summary>
    /// Each list holds only idle instances of one pool: Spawn removes the object it returns and
    /// Despawn adds it back, so Count is the number ready for reuse.
    /// </summary>
    [SerializeField] List<GameObject> poolList1 = new List<GameObject>();
    [SerializeField] List<GameObject> poolList2 = new List<GameObject>();
    [SerializeField] List<GameObject> poolList3 = new List<GameObject>();
    [SerializeField] List<GameObject> poolList4 = new List<GameObject>();
    [SerializeField] List<GameObject> poolList5 = new List<GameObject>();
    [SerializeField] List<GameObject> poolList6 = new List<GameObject>();

    private void Awake()
    {
        // Assigned in Awake rather than Start so the reference already exists when other scripts'
        // Start methods run.
        Instance = this;
    }

    void Start()
    {


        // A holder is created only when the matching prefab slot is set; new GameObject() adds an
        // empty object to the active scene.
        if (poolObjects[0])
            pool1 = new GameObject();

        if (poolObjects[1])
            pool2 = new GameObject();

        if (poolObjects[2])
            pool3 = new GameObject();

        if (poolObjects[3])
            pool4 = new GameObject();

        if (poolObjects[4])
            pool5 = new GameObject();

        if (poolObjects[5])
            pool6 = new GameObject();

        // Each loop prewarms one pool: the copy is parented under the holder, added to the idle
        // list and deactivated, so it stays hidden until Spawn picks it.
        for (int i = 0; i < totalNeed; i++)
        {
            GameObject tempObj = Instantiate(poolObjects[0], pool1.transform);
            poolList1.Add(tempObj);
            tempObj.SetActive(false);

        }

        for (int i = 0; i < totalNeed; i++)
        {
            GameObject tempObj = Instantiate(poolObjects[1], pool2.transform);
            poolList2.Add(tempObj);
            tempObj.SetActive(false);

        }

        for (int i = 0; i < totalNeed; i++)
        {
            GameObject tempObj = Instantiate(poolObjects[2], pool3.transform);
            poolList3.Add(tempObj);
            tempObj.SetActive(false);

        }
        for (int i = 0; i < totalNeed; i++)
        {
            GameObject tempObj = Instantiate(poolObjects[3], pool4.transform);
            poolList4.Add(tempObj);
            tempObj.SetActive(false);

        }
        for (int i = 0; i < totalNeed; i++)
        {
            GameObject tempObj = Instantiate(poolObjects[4], pool5.transform);
            poolList5.Add(tempObj);
            tempObj.SetActive(false);

        }
        for (int i = 0; i < totalNeed; i++)
        {
            GameObject tempObj = Instantiate(poolObjects[5], pool6.transform);
            poolList6.Add(tempObj);
            tempObj.SetActive(false);

        }




    }


    /// <summary>
    /// Returns an active instance from pool poolId (1 to 6) at pos with rotation _rotation. The
    /// first idle object is reused, and when the list is empty a new one is instantiated under the
    /// holder, so the pool can grow past totalNeed. Example: after 50 spawns from pool 2 with none
    /// despawned, the 51st call creates a new object and the list stays empty.
    /// </summary>
    public GameObject Spawn(Vector3 pos, Quaternion _rotation, int poolId)
    {

        GameObject tempG;

        switch (poolId)
        {
            case 1:
                if (poolList1.Count > 0)
                    tempG = poolList1[0];
                else
                {
                    // The new instance is added here and removed a few lines below, so it ends up
                    // outside the idle list, just like a reused object.
                    tempG = Instantiate(poolObjects[0], pool1.transform);
                    poolList1.Add(tempG);
                }

                // Position and rotation are set before SetActive, so any OnEnable code run by
                // activation already sees the new placement.
                tempG.transform.position = pos;
                tempG.transform.rotation = _rotation;
                tempG.SetActive(true);
                // Removing the returned object marks it as in use; it comes back only through
                // Despawn.
                poolList1.Remove(tempG);

                return tempG;

            case 2:
                if (poolList2.Count > 0)
                    tempG = poolList2[0];
                else
                {
                    tempG = Instantiate(poolObjects[1], pool2.transform);
                    poolList2.Add(tempG);
                }

                tempG.transform.position = pos;
                tempG.transform.rotation = _rotation;
                tempG.SetActive(true);
                poolList2.Remove(tempG);

                return tempG;



            case 3:
                if (poolList3.Count > 0)
                    tempG = poolList3[0];
                else
                {
                    tempG = Instantiate(poolObjects[2], pool3.transform);
                    poolList3.Add(tempG);
                }

                tempG.transform.position = pos;
                tempG.transform.rotation = _rotation;
                tempG.SetActive(true);
                poolList3.Remove(tempG);

                return tempG;


            case 4:
                if (poolList4.Count > 0)
                    tempG = poolList4[0];
                else
                {
                    tempG = Instantiate(poolObjects[3], pool4.transform);
                    poolList4.Add(tempG);
                }

                tempG.transform.position = pos;
                tempG.transform.rotation = _rotation;
                tempG.SetActive(true);
                poolList4.Remove(tempG);

                return tempG;


            case 5:
                if (poolList5.Count > 0)
                    tempG = poolList5[0];
                else
                {
                    tempG = Instantiate(poolObjects[4], pool5.transform);
                    poolList5.Add(tempG);
                }

                tempG.transform.position = pos;
                tempG.transform.rotation = _rotation;
                tempG.SetActive(true);
                poolList5.Remove(tempG);

                return tempG;


            case 6:
                if (poolList6.Count > 0)
                    tempG = poolList6[0];
                else
                {
                    tempG = Instantiate(poolObjects[5], pool6.transform);
                    poolList6.Add(tempG);
                }

                tempG.transform.position = pos;
                tempG.transform.rotation = _rotation;
                tempG.SetActive(true);
                poolList6.Remove(tempG);

                return tempG;

            // Unknown ids are logged and served from pool 1's idle list.
            default:
                Debug.Log("pool ID?? " + poolId);
                tempG = poolList1[0];

                tempG.transform.position = pos;
                tempG.transform.rotation = _rotation;
                tempG.SetActive(true);
                poolList1.Remove(tempG);

                return tempG;





        }
    }


    /// <summary>
    /// Returns gob to pool poolId: it goes back into the idle list, is deactivated and is
    /// reparented under the pool's holder, which undoes any reparenting done while it was in use.
    /// Ids outside 1 to 6 are ignored, so the object stays active and where it is. The list is not
    /// searched for gob first, so each call adds one entry.
    /// </summary>
    public void Despawn(GameObject gob, int poolId)
    {
        switch (poolId)
        {
            case 1:
                poolList1.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool1.transform);

                break;
            case 2:
                poolList2.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool2.transform);
                break;
            case 3:
                poolList3.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool3.transform);
                break;
            case 4:
                poolList4.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool4.transform);
                break;
            case 5:
                poolList5.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool5.transform);
                break;
            case 6:
                poolList6.Add(gob);
                gob.SetActive(false);
                gob.transform.SetParent(pool6.transform);
                break;
            default:
                break;
        }
    }




    void Update()
    {

    }
}
