// Stand-in for A* Pathfinding Project (Aron Granberg): the scene's graph holder; graph updates do nothing (AIPath goes straight).
using UnityEngine;

namespace Pathfinding
{
    public class GraphUpdateObject
    {
        public Bounds bounds;

        public GraphUpdateObject(Bounds bounds)
        {
            this.bounds = bounds;
        }
    }
}

public class AstarPath : MonoBehaviour
{
    private static AstarPath instance;

    public static AstarPath active
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("AstarPath").AddComponent<AstarPath>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void UpdateGraphs(Pathfinding.GraphUpdateObject graphUpdateObject)
    {
    }
}
