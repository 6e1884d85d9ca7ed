/*
 * Base for typed converters between a work-unit model and its result DTO. The object overloads
 * cast their argument and forward it to the typed abstract methods, throwing InvalidCastException
 * on a wrong type.
 */
namespace RentaZo.Common.AsyncWorkUnit
{
    public abstract class WorkUnitConverter<TModel, TDto>
                        : IWorkUnitModelConverter, IWorkUnitDtoConverter
        where TDto : WorkUnitResultDtoBase
    {
        public abstract TModel ToModel(TDto dto);

        public abstract TDto ToDto(TModel model);

        public object ToModel(object dto)
        {
            return this.ToModel((TDto)dto);
        }

        public object ToDto(object model)
        {
            return this.ToDto((TModel)model);
        }
    }

}
