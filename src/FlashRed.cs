/*
 * Flash turns the first material of each mesh red, and once 0.1 s has passed Update restores the
 * colour that Init read from the first mesh; DeathReset restores it at once.
 */
using UnityEngine;

public class FlashRed : MonoBehaviour
{
    public SkinnedMeshRenderer[] meshes;

    private Color ownColor;
    private bool flashing;
    private float flashEndTime;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        ownColor = meshes[0].materials[0].color;
    }

    public void Flash()
    {
        flashing = true;
        flashEndTime = Time.time + 0.1f;
        SetColor(Color.red);
    }

    public void DeathReset()
    {
        flashing = false;
        SetColor(ownColor);
    }

    private void Update()
    {
        if (flashing && Time.time >= flashEndTime)
            DeathReset();
    }

    private void SetColor(Color color)
    {
        foreach (var mesh in meshes)
            mesh.materials[0].color = color;
    }
}
