/*
 * Message box layouts and the label pairs used on their buttons.
 */
namespace AS
{
    public enum MessageBoxType
    {
        Type_Confirm,
        Type_ConfirmCancel,
        Type_Confirm_TimeWait,
        Type_Waiting,
    }

    public enum BtnStringType
    {
        Confirm_Cancel,
        Yes_No,
    }
}
