/*
 * AutoMapper profile whose constructor is empty, so it defines no mappings.
 */
using AutoMapper;
using ERP.Entities;

namespace ERP.Mappers
{
    public class EntityToViewModelProfile : Profile
    {
        public EntityToViewModelProfile()
        {

        }
    }
}
