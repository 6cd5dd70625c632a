/*
 * In Awake, builds the navigation mesh for each listed surface, before EnemyAI agents set
 * destinations on it.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshBaker : MonoBehaviour
{
    public NavMeshSurface[] Surfaces;

    void Awake()
    {
        for (int i = 0; i < Surfaces.Length; i++)
        {
            Surfaces[i].BuildNavMesh();
        }
    }
}
