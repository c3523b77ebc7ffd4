namespace Solbetec.Grid.Cube
{
    public partial class CubeParameters
    {
        /// <summary>
        /// A new parameter block, zeroed: Prior resolution, no fixed capture radius, all values 0.
        /// </summary>
        unsafe public CubeParameters()
        {
            parameters_ = (NativeParameterBlock*)Crt.malloc((uint)sizeof(NativeParameterBlock));
        }

        /// <summary>
        /// A copy with its own native block.
        /// </summary>
        unsafe public object Clone()
        {
            CubeParameters copy = new CubeParameters();
            copy.description_ = description_;
            Crt.memcpy(copy.parameters_, parameters_, (uint)sizeof(NativeParameterBlock));
            return copy;
        }
    }
}
