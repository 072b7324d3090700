/*
 * Connects the launch pad's gauges and door to the player. Initialise registers PadValueChange as
 * the launcher's callback, sets the gauges to zero and closes the door.
 */
using UnityEngine;

public class PadElements : MonoBehaviour
{
    public delegate void OnPadValueChange(float percent);

    public bool activateReactor;
    public Renderer[] GaugesRenderers;
    public PadDoor PadDoor;
    public PadHyperJumpReactor PadHyperJumpReactor;

    int m_valueID;
    MaterialPropertyBlock materialPropertyBlock;

    public void Initialise(Player player)
    {
        // The property ID and the property block are created here, so Initialise has to run before
        // any PadValueChange call.
        m_valueID = Shader.PropertyToID("_Value");
        player.Launcher.PadValueChange = PadValueChange;

        materialPropertyBlock = new MaterialPropertyBlock();
        PadValueChange(0.0f);

        PadDoor.Initialise();
    }

    public void PadValueChange(float percent)
    {
        for (int i = 0; i < GaugesRenderers.Length; ++i)
        {
            // Reading the block back first keeps each renderer's other overrides and changes only
            // _Value.
            GaugesRenderers[i].GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetFloat(m_valueID, percent);
            GaugesRenderers[i].SetPropertyBlock(materialPropertyBlock);
        }
    }
}
