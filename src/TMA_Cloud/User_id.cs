namespace TMA_Cloud
{
    /// <summary>
    /// An account's id. As FS_Attribute.GetAttribs' sufix it picks that user's own copy of each
    /// attribute, written as name_id (my_modified_42).
    /// </summary>
    public struct User_id
    {
        public uint id;
        public override string ToString() { return id.ToString(); }
    }
}
