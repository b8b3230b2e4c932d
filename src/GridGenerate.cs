using UnityEngine;

/// <summary>
/// Grid settings only; nothing here builds the grid.
/// </summary>
public class GridGenerate : MonoBehaviour
{
    public int colLength = 0;
    public int rowLength = 0;
    public float x_space = 0;
    public float z_space = 0;
    public GameObject prefab;
    private bool GridIsCreated = false;
}
