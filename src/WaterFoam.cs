/*
 * Spawns a foam object at water height for each object entering this trigger and keeps it
 * following that object's x and z. colliders and foams are parallel lists: entry i of one belongs
 * to entry i of the other. Every removal goes through RemoveFoam, which keeps the two lists
 * aligned.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterFoam : MonoBehaviour
{
    public GameObject foam;
    public float yOffset;

    public List<GameObject> colliders;
    public List<GameObject> foams;

    GameObject f;
    GameObject foamFather;

    void Awake()
    {
        if (foamFather == null)
        {
            foamFather = new GameObject("Foams Group");
            foamFather.transform.position = Vector3.zero;
            foamFather.transform.parent = transform;
        }

        if (colliders == null)
        {
            colliders = new List<GameObject>();
        }

        if (foams == null)
        {
            foams = new List<GameObject>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "No Foam")
        {
            // An object that enters twice gets two foams, and its exit removes both.
            colliders.Add(other.transform.gameObject);

            Vector3 offsetPos = new Vector3(
                colliders[colliders.Count - 1].transform.position.x,
                transform.position.y + yOffset,
                colliders[colliders.Count - 1].transform.position.z);

            f = Instantiate(foam, offsetPos, Quaternion.identity);

            f.name = "Foam_" + other.name;

            // Foam is sized to 65 percent of the entering object's world scale, so a scale of 2
            // gives 1.3.
            f.transform.localScale = other.transform.lossyScale * 0.65f;

            f.transform.parent = foamFather.transform;

            foams.Add(f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Backwards, so a removal does not move the next match past the index.
        for (int i = foams.Count - 1; i >= 0; i--)
        {
            // Matched by the object itself, as objects made from one prefab share a name.
            if (colliders[i] == other.transform.gameObject)
            {
                RemoveFoam(i);
            }
        }
    }

    void Update()
    {
        for (int i = foams.Count - 1; i >= 0; i--)
        {
            // An object destroyed in the trigger sends no exit, so its foam is removed here.
            if (colliders[i] == null)
            {
                RemoveFoam(i);
                continue;
            }

            // Height stays at the water's y plus yOffset; only x and z follow the object.
            foams[i].transform.position = new Vector3(
                colliders[i].transform.position.x,
                transform.position.y + yOffset,
                colliders[i].transform.position.z);
        }
    }

    void RemoveFoam(int i)
    {
        // Both lists lose index i together; destroying the foam does not by itself remove it from
        // foams.
        colliders.RemoveAt(i);
        Destroy(foams[i]);
        foams.RemoveAt(i);
    }
}
