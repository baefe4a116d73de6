namespace Ixronex.Common
{
    public class FieldDefinitionList : System.Collections.CollectionBase
    {
        #region Methods

        public void Add(FieldDefinition fieldDefinition)
        {
            InnerList.Add(fieldDefinition);
        }

        #endregion

        #region Indexers

        public FieldDefinition this[int index]
        {
            get
            {
                return (FieldDefinition)this.InnerList[index];
            }
            set
            {
                this.InnerList[index] = value;
            }
        }

        #endregion

    }
}
