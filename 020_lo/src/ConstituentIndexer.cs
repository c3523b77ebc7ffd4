/// <summary>
/// Maps enum values to integer positions: GetIndex casts an OrdinalGroup unchanged, GetSlot returns
/// id*2+20 and GetNextSlot returns id*2+21, so constituent 3 owns slots 26 and 27.
/// </summary>
public class ConstituentIndexer
{
    public ConstituentIndexer(){
    }
    
    public int GetIndex(OrdinalGroup id)
    {
         return (int) id; 
    }

    public int GetSlot(Solbetec.Tides.Constituent id)
    {
        return (int)id * 2 + VarPositionOffset;
    }

    public int GetNextSlot(Solbetec.Tides.Constituent id)
    {
        return (int)id * 2 + VarPositionOffset + 1;
    }

    private int VarPositionOffset = 20;
}
