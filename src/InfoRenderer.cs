/*
 * Gives every mesh under this object a flat-colored copy on the "InfoRender" layer, with the color
 * chosen by the PhotoInfoType set on the component. The static constructor builds a type-to-color
 * table and its reverse, so a color read back from that layer can be mapped to a type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class InfoRenderer : MonoBehaviour
{
    static readonly int colorProperty;
    
    public static readonly Dictionary<PhotoInfoType, Color> infoColorTypes;
    public static readonly Dictionary<Color, PhotoInfoType> colorInfoTypes;
    
    public PhotoInfoType type;

    public Material usedMaterial;

    private void Awake()
    {
        var layer = LayerMask.NameToLayer("InfoRender");
        var meshes = GetComponentsInChildren<MeshRenderer>();
        foreach (var mesh in meshes)
        {
            var filter = mesh.GetComponent<MeshFilter>();
            // The copy is made a child with worldPositionStays false, so it has no local offset,
            // sits exactly on the source mesh and moves with it.
            var newMesh = new GameObject();
            newMesh.transform.SetParent(mesh.transform, false);
            newMesh.AddComponent<MeshFilter>().sharedMesh = filter.sharedMesh;
            MeshRenderer renderer = newMesh.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = usedMaterial;
            renderer.shadowCastingMode = ShadowCastingMode.Off;

            // The color goes through a MaterialPropertyBlock, so one shared material serves every
            // type without per-object material copies.
            var propBlock = new MaterialPropertyBlock();
            propBlock.SetColor(colorProperty, infoColorTypes[type]);
            renderer.SetPropertyBlock(propBlock);

            newMesh.layer = layer;
        }
    }

    static InfoRenderer()
    {
        colorProperty = Shader.PropertyToID("_BaseColor");
        
        infoColorTypes = new Dictionary<PhotoInfoType, Color>
        {
            {PhotoInfoType.None, Color.black},
            {PhotoInfoType.Target, Color.green},
            {PhotoInfoType.Trash, Color.red},
            {PhotoInfoType.UglyBuilding, Color.blue},
            {PhotoInfoType.Tourist, new Color(1, 1, 0)},
            {PhotoInfoType.Homeless, new Color(1, 0, 1)},
            {PhotoInfoType.Buisnessman, new Color(0, 1, 1)},
        };

        // The reverse lookup needs every color to be distinct. ToDictionary throws on a duplicate
        // key, so any new type must get a color no other type uses.
        colorInfoTypes = infoColorTypes.ToDictionary(x => x.Value, x => x.Key);
    }
}
