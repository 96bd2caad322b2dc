/*
 * Puts the given material in the first slot of every mesh and freezes the animator until the
 * player selects.
 */
using UnityEngine;

public class LobbyObject : MonoBehaviour
{

    public SkinnedMeshRenderer[] meshes;
    public Animator animator;
    public void Init(Material material)
    {
        for (int i = 0; i < meshes.Length; i++)
        {
            var materialArray = meshes[i].materials;
            materialArray[0] = material;
            meshes[i].materials = materialArray;
        }
        animator.speed = 0;
    }
}
