/*
 * Four diff operation kinds, implicitly numbered 0 to 3 in order.
 */
namespace RentaZo.TranslationEnvironment
{
    public enum DiffOperationTypes { Delete, Insert, Move, Change }
}
