/*
 * Exposes cities and departments to the integration API. Two helpers read ciudad and dpto rows
 * through CRUDHelperBase, map them to the City and StateRegion DTOs, and apply incoming
 * create-or-update and delete batches. A city refers to its department only through dptoID, which
 * is read and written by name with EntityMapper, so the same code works whether the entity holds
 * the department's id or its code there. Each batch stages all of its changes and calls
 * SaveChangesAsync once, so an exception thrown mid-loop means that call saves nothing.
 */
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Integration.Dtos;
using Microsoft.EntityFrameworkCore;

// The DTOs of the integration API for cities and departments. The CRUD helpers below (ERP.Core)
// return them, so they sit in this lower project with the namespace their callers use.
namespace ERP.Integration.Dtos
{
    /// <summary>City as exchanged by the integration API.</summary>
    public class City
    {
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>Code of the department (state/region) the city belongs to.</summary>
        public string StateRegionCode { get; set; }
    }

    /// <summary>Department (state/region) as exchanged by the integration API.</summary>
    public class StateRegion
    {
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Null when the department's paisID is missing or not an integer; on write, null leaves
        /// paisID as it is.
        /// </summary>
        public int? CountryId { get; set; }
    }
}

namespace ERP.Core
{
    /// <summary>Cities (ciudad) for the integration API, keyed by codigo.</summary>
    public class CityCRUDHelper : CRUDHelperBase<ciudad>
    {
        public CityCRUDHelper(ERPContext dc) : base(dc) { }

        /// <summary>ciudad.dptoID names the department by its id or by its code, as the entity keeps it.</summary>
        private static string Key(object v) => v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Resolves the department by comparing dptoID both with each dpto's id as text and with
        /// its codigo; for example, dptoID 5 matches the dpto with id 5, and "05" matches the one
        /// whose codigo is "05". No match or a null dptoID gives a null StateRegionCode.
        /// </summary>
        private City ToDto(ciudad c, List<dpto> dptos)
        {
            var ref_ = Key(EntityMapper.Get(c, "dptoID"));
            var d = ref_ == null ? null : dptos.FirstOrDefault(x => Key(x.id) == ref_ || x.codigo == ref_);
            return new City { Code = c.codigo, Name = c.nombre, StateRegionCode = d?.codigo };
        }

        /// <summary>
        /// Loads every department once, without tracking, so ToDto can resolve departments in
        /// memory instead of querying once per city.
        /// </summary>
        private Task<List<dpto>> DptoCodes() => DC.Set<dpto>().AsNoTracking().ToListAsync();

        public async Task<IEnumerable<City>> GetIntegrationCities()
        {
            var dptos = await DptoCodes();
            return (await Get()).Select(c => ToDto(c, dptos)).ToList();
        }

        public async Task<City> GetIntegrationCity(string codigo)
        {
            var c = await Get(codigo);
            return c == null ? null : ToDto(c, await DptoCodes());
        }

        /// <summary>Creates the cities whose code is new and updates the others; saves once.</summary>
        public async Task<List<City>> CreateOrUpdateFromIntegrationCities(List<City> cities)
        {
            if (cities == null) throw new ArgumentNullException(nameof(cities));
            // Loaded without AsNoTracking, unlike DptoCodes; the same list is used afterwards to
            // map the saved cities back to DTOs.
            var dptos = await DC.Set<dpto>().ToListAsync();
            var result = new List<ciudad>();
            foreach (var dto in cities)
            {
                // A null entry or a blank code throws before SaveChangesAsync, so entries
                // validated earlier in the list are not saved by this call.
                if (string.IsNullOrWhiteSpace(dto?.Code)) throw new Exceptions.ValidationException("La ciudad no tiene código.");
                dpto dp = null;
                // A blank StateRegionCode clears the city's department, while a non-blank code
                // that matches no dpto throws.
                if (!string.IsNullOrWhiteSpace(dto.StateRegionCode))
                {
                    dp = dptos.FirstOrDefault(d => d.codigo == dto.StateRegionCode)
                         ?? throw new Exceptions.ValidationException($"No existe el departamento '{dto.StateRegionCode}' de la ciudad {dto.Code}.");
                }
                var c = await Get(dto.Code);
                if (c == null)
                {
                    c = new ciudad { codigo = dto.Code };
                    // The id is set to the code as well, converted to the id property's type; if
                    // ciudad has no writable id or the conversion fails, Set returns false and id
                    // is left unset.
                    EntityMapper.Set(c, "id", dto.Code);
                    // Stamp is called with true only for new rows, and again with false below for
                    // every row.
                    Stamp(c, true);
                    Set.Add(c);
                }
                c.nombre = dto.Name;
                // The type of dptoID decides what gets written: the department's codigo when it is
                // a string, otherwise its id. For example, a department with id 7 and codigo "11"
                // stores "11" in a string property and 7 in a numeric one.
                var dptoProp = typeof(ciudad).GetProperty("dptoID");
                EntityMapper.Set(c, "dptoID", dp == null ? null : dptoProp?.PropertyType == typeof(string) ? dp.codigo : dp.id);
                Stamp(c, false);
                result.Add(c);
            }
            await DC.SaveChangesAsync();
            return result.Select(c => ToDto(c, dptos)).ToList();
        }

        public async Task DeleteCities(List<string> codigos)
        {
            // A null list deletes nothing but still saves. An unknown code throws before the save,
            // so this call removes either every listed city or none.
            foreach (var codigo in codigos ?? new List<string>())
            {
                var c = await Get(codigo) ?? throw new Exceptions.ValidationException($"No existe la ciudad '{codigo}'.");
                Set.Remove(c);
            }
            await DC.SaveChangesAsync();
        }
    }
}

namespace ERP.Core.CRUDHelpers
{
    /// <summary>Departments (dpto) for the integration API, keyed by codigo.</summary>
    public class StateRegionCRUDHelper : CRUDHelperBase<dpto>
    {
        public StateRegionCRUDHelper(ERPContext dc) : base(dc) { }

        /// <summary>
        /// CountryId comes from paisID, read by name and parsed as an int; a missing property, a
        /// null value or non-numeric text gives null instead of an error.
        /// </summary>
        private static StateRegion ToDto(dpto d) => new StateRegion { Code = d.codigo, Name = d.nombre, CountryId = int.TryParse(Convert.ToString(EntityMapper.Get(d, "paisID")), out var p) ? p : null };

        public async Task<IEnumerable<StateRegion>> GetIntegrationStateRegions() => (await Get()).Select(ToDto).ToList();

        public async Task<StateRegion> GetIntegrationStateRegion(string codigo)
        {
            var d = await Get(codigo);
            return d == null ? null : ToDto(d);
        }

        /// <summary>Creates the departments whose code is new and updates the others; saves once.</summary>
        public async Task<List<StateRegion>> CreateOrUpdateFromIntegrationStateRegions(List<StateRegion> stateRegions)
        {
            if (stateRegions == null) throw new ArgumentNullException(nameof(stateRegions));
            var result = new List<dpto>();
            foreach (var dto in stateRegions)
            {
                if (string.IsNullOrWhiteSpace(dto?.Code)) throw new Exceptions.ValidationException("El departamento no tiene código.");
                var d = await Get(dto.Code);
                if (d == null)
                {
                    d = new dpto { codigo = dto.Code };
                    Stamp(d, true);
                    Set.Add(d);
                }
                d.nombre = dto.Name;
                // Without a CountryId the existing paisID is kept, and a failed conversion inside
                // Set is ignored.
                if (dto.CountryId.HasValue) EntityMapper.Set(d, "paisID", dto.CountryId.Value);
                Stamp(d, false);
                result.Add(d);
            }
            await DC.SaveChangesAsync();
            return result.Select(ToDto).ToList();
        }

        public async Task DeleteStateRegions(List<string> codigos)
        {
            foreach (var codigo in codigos ?? new List<string>())
            {
                var d = await Get(codigo) ?? throw new Exceptions.ValidationException($"No existe el departamento '{codigo}'.");
                Set.Remove(d);
            }
            await DC.SaveChangesAsync();
        }
    }
}
