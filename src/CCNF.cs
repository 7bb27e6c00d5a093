/// <summary>
/// Community Care Notification, Form 6500, of a client (table ccnf). "type" is a 1-based index into
/// TypeNames.
/// </summary>
public class CCNF : CheckedLetter<CCNF>
{
    public static string[] TypeNames = { "Initial", "Status Change", "Discharge", "Complaint/Concern", "Response" };

    protected override string DBTable()
    {
        return "ccnf";
    }
}
