/*
 * Plays named Animator states to open or close gates and grills on the Animator attached to the
 * same GameObject. Each door type is mapped to a pair of state names set in the Inspector. Start
 * caches the Animator and then closes both gates.
 */
using UnityEngine;

/// <summary>
/// How to use, AutoDoor.Open(VehicleEntryDoor.DOOR_TYPE.GATE1);
/// </summary>
public class AutoDoor : MonoBehaviour
{
    // Animation name
    public string gate1_OpenAnim;
    public string gate1_CloseAnim;

    public string gate2_OpenAnim;
    public string gate2_CloseAnim;

    public string grill1_OpenAnim;
    public string grill1_CloseAnim;

    public string grill2_OpenAnim;
    public string grill2_CloseAnim;

    public string grill5_OpenAnim;
    public string grill5_CloseAnim;

    public string grill6_OpenAnim;
    public string grill6_CloseAnim;

    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        // The Animator must be cached before the Close calls below, since Open and Close call Play
        // on this field directly.
        anim = GetComponent<Animator>();
        Close(VehicleEntryDoor.DOOR_TYPE.GATE1);
        Close(VehicleEntryDoor.DOOR_TYPE.GATE2);
    }

    // 문 열기
    public void Open(VehicleEntryDoor.DOOR_TYPE type)
    {
        // Each of the six door types plays its own open state; any other type value plays nothing.
        // Animator.Play switches straight to the named state instead of blending into it.
        if (type == VehicleEntryDoor.DOOR_TYPE.GATE1)
        {
            anim.Play(gate1_OpenAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GATE2)
        {
            anim.Play(gate2_OpenAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GRILL1)
        {
            anim.Play(grill1_OpenAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GRILL2)
        {
            anim.Play(grill2_OpenAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GRILL5)
        {
            anim.Play(grill5_OpenAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GRILL6)
        {
            anim.Play(grill6_OpenAnim);
        }
    }

    // 문 닫기
    public void Close(VehicleEntryDoor.DOOR_TYPE type)
    {
        // Mirrors Open using the close state names. Calling it again for a door that is already
        // closed restarts that door's close state.
        if (type == VehicleEntryDoor.DOOR_TYPE.GATE1)
        {
            anim.Play(gate1_CloseAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GATE2)
        {
            anim.Play(gate2_CloseAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GRILL1)
        {
            anim.Play(grill1_CloseAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GRILL2)
        {
            anim.Play(grill2_CloseAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GRILL5)
        {
            anim.Play(grill5_CloseAnim);
        }
        else if (type == VehicleEntryDoor.DOOR_TYPE.GRILL6)
        {
            anim.Play(grill6_CloseAnim);
        }
    }
}
