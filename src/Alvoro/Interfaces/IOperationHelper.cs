/*
 * Maps short operation-type codes to descriptions and offers both a full and a short name-to-code
 * dictionary.
 */
using System.Collections.Generic;

namespace Alvoro.Interfaces
{
    public interface IOperationHelper
    {
        string OperationTypeDescription(short operationType);

        Dictionary<string, short> OperationTypes();

        Dictionary<string, short> OperationTypesShort();
    }
}
