/*
 * User roles numbered from zero; NumEnums equals 6, the count of preceding values.
 */
namespace TMA_Cloud;

public enum eUserType
{
    none = 0,
    Student,
    Teacher,
    Tutor,
    Admin,
    SuperUser
    ,NumEnums
}
