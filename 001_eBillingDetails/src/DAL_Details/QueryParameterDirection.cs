/*
 * Lists the directions a query parameter can take, numbered from 1.
 */
namespace DAL_Details
{
    public enum QueryParameterDirection
    {
        Input = 1,
        Output,
        Return
    }
}
