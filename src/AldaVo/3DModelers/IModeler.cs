namespace AldaVo
{
    public interface IModelDefinition
    {
        /// <summary>
        /// Takes the parameters as one string; success is reported only as a bool.
        /// </summary>
        bool LoadModelParameters(string parameter);
    }

    public interface IModeler
    {
        /// <summary>
        /// No error detail is returned beyond the bool.
        /// </summary>
        bool CreateStepModel(string parameter, string fileName);
    }
}
