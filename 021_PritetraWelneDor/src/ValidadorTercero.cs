/*
 * Defines FluentValidation rules for a tercero. The mandatory rules apply in every case. The other
 * rules are added only when a flag on the company record, read once in the constructor, or a
 * constructor argument turns them on. A new validator must be built for company setting changes to
 * take effect.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using FluentValidation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor
{
    public class ValidadorTercero : AbstractValidator<tercero>
    {
        public ValidadorTercero(UnitOfWorkEF UoW, bool forzarEmailTer, bool pedirCiudad = true)
        {
            var empresa = UoW.EmpresaRepo.GetEmpresa();
            bool validarSegundoNombre = empresa.forsegnom;
            bool validarMinimo8letrasEnDireccionTercero = empresa.fordir8;
            bool validarTelefonoCliente = empresa.fortel;
            bool validarFechaNacioCliente = empresa.fornacio;
            bool validarCiudadCliente = empresa.forciudad;
            bool validarClaseTerceroTercero = empresa.forclaseter.GetValueOrDefault();

            RuleFor(ter => ter.claseid)
                .NotEmpty().WithMessage("Debe especificar un tipo de identificación");
            RuleFor(ter => ter.id)
                .NotEmpty().WithMessage("Debe especificar un código de identificación");
            // ValidarEspacioEnId returns false on null, so a null id fails this rule as well as
            // NotEmpty.
            RuleFor(ter => ter.id)
                  .Must(ValidarEspacioEnId).WithMessage("La identificación tiene espacios");
            RuleFor(ter => ter.id)
                .Must((terid) =>
                {
                    // A null id passes here, and only the trailing-space case is rejected.
                    return terid == null || !terid.EndsWith(" ");
                }).WithMessage("La identificación tiene espacios al final");
            RuleFor(ter => ter.nombre)
                .NotEmpty().WithMessage("Debe especificar un nombre válido");
            RuleFor(ter => ter.direccion)
                .NotEmpty().WithMessage("Debe especificar una dirección del tercero");
            // The email is required only when the caller forces it.
            if (forzarEmailTer)
            {
                RuleFor(ter => ter.email)
               .NotEmpty().WithMessage("Debe especificar un correo electronico");
            }
            // The city is required only when the company flag and pedirCiudad are both true, and
            // only for clients.
            if (validarCiudadCliente && pedirCiudad)
            {
                RuleFor(ter => ter.ciudadID)
                    .NotEmpty().When(ter => ter.escliente)
                    .WithMessage("Debe especificar un ciudad para el cliente");
            }
            if (validarSegundoNombre)
            {
                // Applies only to natural persons that are not branches. Any space in nombre
                // fails, so a second name has to go in its own field.
                RuleFor(ter => ter.nombre)
                    .Must(ValidarEspacioEnNombre)
                    .When(ter => (!ter.perjuridic && !ter.essucursal))
                    .WithMessage("Debe especificar el segundo nombre del tercero en la otra casilla");
            }
            if (validarMinimo8letrasEnDireccionTercero)
            {

                // For clients, suppliers and employees the address must be 8 to 250 characters: a
                // 7-character address fails.
                RuleFor(ter => ter.direccion)
                    .Length(8, 250)
                    .When(ter => (ter.escliente || ter.esproveedor || ter.esempleado))
                    .WithMessage("Debe especificar una dirección mayor a 7 caracteres");
            }

            if (validarTelefonoCliente)
            {

                RuleFor(ter => ter.telefono)
                      .NotEmpty()
                      .When(ter => ter.escliente)
                      .WithMessage("Debe especificar un teléfono para el cliente");
                // Clients and suppliers need a phone of 7 to 80 characters. Clients must also have
                // a non-empty phone under the rule above.
                RuleFor(ter => ter.telefono)
                     .Length(7, 80)
                    .When(ter => (ter.escliente || ter.esproveedor))
                      .WithMessage("Debe especificar un número mayor o igual a 7 caracteres");
            }
            if (validarFechaNacioCliente)
            {
                // The birth date must be non-null for clients only.
                RuleFor(ter => ter.nacio)
                    .NotNull()
                    .When(ter => ter.escliente)
                    .WithMessage("Debe especificar fecha de nacimiento del cliente");
            }

        }
        /// <summary>
        /// A null name passes, and any name containing a space fails.
        /// </summary>
        private bool ValidarEspacioEnNombre(string nombre)
        {
            if (nombre == null) return true;
            //no permite nombres con espacios
            if (nombre.Contains(' '.ToString()))
            {
                return false;
            }
            return true;
        }
        private bool ValidarEspacioEnId(string id)
        {
            // Unlike ValidarEspacioEnNombre, a null value fails here.
            if (id == null) return false;
            //no permite ids con espacios
            if (id.Contains(' '.ToString()))
            {
                return false;
            }
            return true;
        }
    }
}
