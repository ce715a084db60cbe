/*
 * Rigs one physics chain and ties it to a shared mesh. Awake destroys the object unless it has
 * exactly one child carrying a JXPoint. Start hands the child this base, then climbs the ancestors
 * from the parent to find a transform named "core". It then registers this base with the JXMesh on
 * the "mesh" child of core's parent, adding one if absent. UpdatePhysic forwards to the child, and
 * edit_mode is only a flag.
 */
using UnityEngine;

public class JXBase : MonoBehaviour
{
    [HideInInspector]
    public bool edit_mode = false;

    public string preset = string.Empty;
    public float gravity = 0.005f;

    [HideInInspector]
    public JXMesh jxMesh;

    [HideInInspector]
    public JXPoint jxChild;

    Transform trBase;
    Transform trLinkedBone;

	void Awake () 
    {
        // More or fewer than one child destroys the object before a JXPoint is looked for.
        if( transform.childCount != 1 )
        {
            GameObject.Destroy( gameObject );
            return;
        }

        Transform child = transform.GetChild( 0 );
        if( child )
            jxChild = child.GetComponent<JXPoint>();

        if( jxChild == null )
            GameObject.Destroy( gameObject );
	}
	
    void Start()
    {
        jxChild.SetOwnerChild( this, null );

        _RegisterMesh();
    }

    public void UpdatePhysic()
    {
        if( jxChild )
            jxChild.UpdatePhysic();
    }

    void _RegisterMesh()
    {
        trLinkedBone = transform.parent;
        Transform bone = trLinkedBone;

        while( null != bone )
        {
            if( bone.name == "core" )
            {
                // The "core" transform's parent is the root searched for the "mesh" child below.
                trBase = bone.parent;
                break;
            }
            bone = bone.parent;
        }

        // bone is null only when the climb reached the top without finding "core".
        if( null == bone )
        {
            GameObject.Destroy( gameObject );
            Debug.LogError( "Can not found bone 'core'" );
            return;
        }

        Transform ms = trBase.FindChild( "mesh" );
        jxMesh = ms.GetComponent<JXMesh>();
        if( jxMesh == null )
            jxMesh = ms.gameObject.AddComponent<JXMesh>();

        jxMesh.Register( this );
    }

    public void StartEdit()
    {
        edit_mode = true;
    }

    public void EndEdit()
    {
        edit_mode = false;
    }
}
