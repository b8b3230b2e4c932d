using UnityEngine;

/// <summary>
/// Builds the floor grid once when it starts: colLength by rowLength copies of prefab, x_space and
/// z_space apart, laid out from this object's position.
/// </summary>
public class GridGenerate : MonoBehaviour
{
    public int colLength = 0;
    public int rowLength = 0;
    public float x_space = 0;
    public float z_space = 0;
    public GameObject prefab;
    private bool GridIsCreated = false;

    void Start()
    {
        for (int col = 0; col < colLength; col++)
            for (int row = 0; row < rowLength; row++)
                Instantiate(prefab, transform.position + new Vector3(col * x_space, 0, row * z_space), Quaternion.identity);
        GridIsCreated = true;
    }
}
