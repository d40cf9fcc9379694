/*
 * Three named actions as one enum: Email, Share and Delete.
 */
namespace CompressPDF.ViewModels
{
    public enum ActionType
    {
        Email,
        Share,
        Delete
    }
}
