/*
 * Keeps a copy of a renderer's shared material on a MaterialBackup component attached to the
 * renderer's own GameObject; RestoreAll later writes that copy back to each renderer, inactive
 * ones included, found under a given object.
 */
using UnityEngine;

public class MaterialBackup : MonoBehaviour
{
    public Material PreviousMaterial;

    public static void RestoreAll(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);

        foreach (var r in renderers)
        {
            var backup = r.GetComponent<MaterialBackup>();

            if (backup != null)
            {
                r.material = backup.PreviousMaterial;
            }
        }
    }

    public static void Backup(Renderer renderer)
    {
        var mb = renderer.GetComponent<MaterialBackup>();
        if (mb == null)
        {
            mb = renderer.gameObject.AddComponent<MaterialBackup>();
        }
        mb.PreviousMaterial = renderer.sharedMaterial;
    }
}
