namespace GlobalAutoCorrect.Database
{
    public interface ISchemaCreation
    {
        void CreateSchema(string dBConnectionAsString);
    }
}
