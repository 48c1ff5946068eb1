/*
 * Message box kinds numbered from 1, so default value 0 names none.
 */
namespace HotFix_Project.UI
{
    /// <summary>
    /// 消息框类型
    /// </summary>
    public enum MessageBoxType
    {
        Information = 1,
        Confirm = 2,
        Error = 3,
    }
}
