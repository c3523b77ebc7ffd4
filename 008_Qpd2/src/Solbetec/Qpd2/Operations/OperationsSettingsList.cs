/*
 * Defines OperationsSettingsList, a List of OperationSetting with value-based equality. Two lists
 * are equal when they have the same non-zero length and each pair at the same index has the same
 * OperationType and passes that setting's own Equals. Order therefore matters.
 */
namespace Solbetec.Qpd2.Operations{

//     <summary>
//     A class used to represent an ordered list of operations.
//     </summary>
 
[System.Reflection.DefaultMember("Item")]
public class OperationsSettingsList : System.Collections.Generic.List<OperationSetting> {
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    private bool Equals(OperationSetting lhs, OperationSetting rhs)
        {
            // Checking OperationType first keeps settings of different kinds away from a
            // type-specific Equals.
            if (lhs.OperationType == rhs.OperationType)
            {
                return lhs.Equals((object)rhs);
            }
            return false;
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool Equals(OperationsSettingsList other)
        {
            // Example: two empty lists give false, and [A,B] against [B,A] fails at index 0.
            if (this.Count == other.Count && 0 < this.Count)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (!this.Equals(this[i], other[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override bool Equals(System.Object obj)
        {
            OperationsSettingsList operationsSettingsList = obj as OperationsSettingsList;
            if (operationsSettingsList != null)
            {
                return this.Equals(operationsSettingsList);
            }
            return false;
        }
}

}
