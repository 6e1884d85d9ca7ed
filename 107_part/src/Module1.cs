/*
 * Translates between the managed activation types and the native activator library.
 * ProductGroupToImpl maps a managed product group onto the native enum, while ImplToEdition and
 * ImplToProduct go the other way: they read a native edition or product through unmanaged
 * functions and build the matching managed Edition or Product. The unmanaged functions declared at
 * the bottom are the only source of native data. GetEditionCode supplies a numeric code that
 * ImplToEdition compares against a fixed list, and each Is... predicate answers one yes-or-no
 * question for ImplToProduct. Nothing is kept between calls; each conversion works only on its
 * argument.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

/// <summary>
/// All members are static and internal, so these conversions are reachable only from within this
/// assembly.
/// </summary>
internal class Module1
{
    /// <summary>
    /// Each of the four managed groups is matched by equality and mapped to its native counterpart;
    /// for example ProductGroups.RentaZo becomes dProductGroups.RentaZoProducts. Any other value,
    /// such as an integer cast to ProductGroups that equals none of the four, falls through to the
    /// throw at the end.
    /// </summary>
    internal static RentaZo.ActivatorLib.dProductGroups ProductGroupToImpl(RentaZo.Activator.Common.ProductGroups productGroup)
    {
        // None maps to Inexistent rather than throwing, so "no group" can still be passed to the
        // native side.
        if (productGroup == RentaZo.Activator.Common.ProductGroups.None)
        {
            return RentaZo.ActivatorLib.dProductGroups.Inexistent;
        }
        if (productGroup == RentaZo.Activator.Common.ProductGroups.All)
        {
            return RentaZo.ActivatorLib.dProductGroups.AllProducts;
        }
        if (productGroup == RentaZo.Activator.Common.ProductGroups.RentaZo)
        {
            return RentaZo.ActivatorLib.dProductGroups.RentaZoProducts;
        }
        if (productGroup == RentaZo.Activator.Common.ProductGroups.CustomerPortal)
        {
            return RentaZo.ActivatorLib.dProductGroups.CustomerPortalProducts;
        }
        // The exception type is InvalidProgramException, not ArgumentException, so callers that
        // catch only argument errors will not catch an unsupported group.
        throw new InvalidProgramException("Unsupported product group");
    }

    /// <summary>
    /// Converts a native edition pointer into a managed Edition by its numeric code. A null pointer
    /// and a code outside the 28 listed both give Inexistent, so the caller cannot tell an absent
    /// edition from an unrecognised one.
    /// </summary>
    internal static unsafe RentaZo.Activator.Common.Edition ImplToEdition(RentaZo.ActivatorLib.cEdition* edition)
    {
        // The null check has to come first, because every later branch passes the pointer to
        // GetEditionCode.
        if (edition == null)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.Inexistent);
        }
        // GetEditionCode is called again for each comparison instead of once into a local, so a
        // code that matches nothing costs 28 native calls. Because every constant is distinct, the
        // order of the tests does not change the outcome as long as the native function returns
        // the same value each time. For example, code 1025 fails the first six tests and returns
        // QTerm on the seventh.
        if (GetEditionCode(edition) == 1)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.Professional);
        }
        if (GetEditionCode(edition) == 2)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.Server);
        }
        if (GetEditionCode(edition) == 3)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.OfflineServer);
        }
        if (GetEditionCode(edition) == 4)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.ComServer);
        }
        if (GetEditionCode(edition) == 257)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.AOProfessional);
        }
        if (GetEditionCode(edition) == 513)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.AOServer);
        }
        if (GetEditionCode(edition) == 1025)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.QTerm);
        }
        if (GetEditionCode(edition) == 769)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.AOTermProfessional);
        }
        if (GetEditionCode(edition) == 1281)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.WebTrans);
        }
        if (GetEditionCode(edition) == 1297)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.POProfessional);
        }
        if (GetEditionCode(edition) == 1537)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.QA);
        }
        if (GetEditionCode(edition) == 1793)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.XMLLev);
        }
        if (GetEditionCode(edition) == 2049)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.Loc);
        }
        // Code 129 sits after much larger codes, but its position has no effect, since each test
        // is an exact match.
        if (GetEditionCode(edition) == 129)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.Japanese);
        }
        if (GetEditionCode(edition) == 2305)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.InterpretationTeams_personal);
        }
        if (GetEditionCode(edition) == 2561)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.InterpretationTeams_shared);
        }
        if (GetEditionCode(edition) == 3329)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.DICT);
        }
        if (GetEditionCode(edition) == 3073)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.ELM);
        }
        if (GetEditionCode(edition) == 4097)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.WebToTrans);
        }
        if (GetEditionCode(edition) == 8193)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.WSWorker);
        }
        if (GetEditionCode(edition) == 8449)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.WSCustomer);
        }
        if (GetEditionCode(edition) == 8705)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.GoogleMT);
        }
        if (GetEditionCode(edition) == 8961)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.WSCustomerProfessional);
        }
        if (GetEditionCode(edition) == 9217)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.WSProduction);
        }
        if (GetEditionCode(edition) == 3585)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.SubVendor);
        }
        // Codes 3585 and 3586 differ by one yet map to different editions. The exact equality
        // keeps neighbouring codes apart, so no range test may replace these checks.
        if (GetEditionCode(edition) == 3586)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.DisabledProfessional);
        }
        if (GetEditionCode(edition) == 3843)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.Document);
        }
        if (GetEditionCode(edition) == 3844)
        {
            return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.LegacyProfessional);
        }
        // Reached for any code that is not listed, such as 0 or 5. It gives the same Inexistent
        // edition as the null-pointer branch.
        return new RentaZo.Activator.Common.Edition(RentaZo.Activator.Common.Edition.EditionTypes.Inexistent);
    }

    /// <summary>
    /// Classifies a native product by asking native predicates in two separate chains, the second
    /// of which can override the first.
    /// </summary>
    internal static unsafe RentaZo.Activator.Common.Product ImplToProduct(RentaZo.ActivatorLib.cProductBase* prod)
    {
        // Inexistent is what the caller receives if no predicate in either chain returns true.
        RentaZo.Activator.Common.Product result = new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Inexistent);
        // The first chain is an else-if sequence. Only the first predicate that returns true sets
        // the type, and the predicates after it are not called. If a product satisfied both
        // IsRentaZo and IsRentaZoServer, it would become RentaZo. There is no null branch here,
        // unlike ImplToEdition, so a null prod reaches the native predicates unchanged.
        if (IsRentaZo(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.RentaZo;
        }
        else if (IsRentaZoServer(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.RentaZoServer;
        }
        else if (IsRentaZoServerCommunicator(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.RentaZoServerCommunicator;
        }
        else if (IsRentaZoServerOffline(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.RentaZoServerOffline;
        }
        else if (IsRentaZoServerELM(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.RentaZoServerELM;
        }
        else if (IsRentaZoTerm(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.RentaZoTerm;
        }
        else if (IsPOM(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.POM;
        }
        else if (IsQA(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.QA;
        }
        else if (IsXMLLev(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.XMLLev;
        }
        else if (IsLoc(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.Loc;
        }
        else if (IsJapanese(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.Japanese;
        }
        else if (IsInterpretationTeamsPersonal(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.InterpretationTeams_personal;
        }
        else if (IsInterpretationTeamsShared(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.InterpretationTeams_shared;
        }
        else if (IsDICT(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.DICT;
        }
        else if (IsELM(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.ELM;
        }
        else if (IsWebToTrans(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.WebToTrans;
        }
        else if (IsWSWorker(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.WSWorker;
        }
        else if (IsWSCustomer(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.WSCustomer;
        }
        else if (IsGoogleMT(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.GoogleMT;
        }
        else if (IsWSCustomerProfessional(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.WSCustomerProfessional;
        }
        else if (IsWSProduction(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.WSProduction;
        }

        // The second chain is not joined to the first by else, so it always runs. When one of its
        // three predicates is true, it overwrites whatever the first chain chose: a product for
        // which both IsQA and IsPOSubVendor return true ends up as POSubVendor. Within this chain
        // the first true predicate again wins, so IsPOSubVendor outranks the other two.
        if (IsPOSubVendor(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.POSubVendor;
        }
        else if (IsDisabledPOProfessional(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.DisabledPOProfessional;
        }
        else if (IsRentaZoDocument(prod))
        {
            result.ProductType = RentaZo.Activator.Common.Product.ProductTypes.RentaZoDocument;
        }

        // If neither chain matched, the result is still the Inexistent product created at the
        // start.
        return result;
    }

    /// <summary>
    /// Every declaration below is an extern marked MethodImplOptions.Unmanaged, so its body is
    /// native code, not IL. PreserveSig passes the native return value back as is, and
    /// SuppressUnmanagedCodeSecurity skips the runtime's unmanaged-code permission check on each
    /// call. The U1 marshalling reads the return as a single byte, where zero means false and any
    /// other value means true.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsRentaZo(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsRentaZoServer(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsRentaZoServerCommunicator(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsRentaZoServerOffline(RentaZo.ActivatorLib.cProductBase* product);

    /// <summary>
    /// The attributes are listed in a different order from the neighbouring declarations; attribute
    /// order has no effect, so this declaration behaves like the others.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsRentaZoServerELM(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsRentaZoTerm(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsPOM(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsQA(RentaZo.ActivatorLib.cProductBase* product);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsXMLLev(RentaZo.ActivatorLib.cProductBase* product);

    /// <summary>
    /// Like every predicate here, it takes the product pointer exactly as ImplToProduct received it
    /// and is called only when no earlier predicate in the first chain returned true.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsLoc(RentaZo.ActivatorLib.cProductBase* product);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsJapanese(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsInterpretationTeamsPersonal(RentaZo.ActivatorLib.cProductBase* product);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsInterpretationTeamsShared(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsDICT(RentaZo.ActivatorLib.cProductBase* product);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsELM(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsWebToTrans(RentaZo.ActivatorLib.cProductBase* product);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsWSWorker(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsWSCustomer(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsGoogleMT(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsWSCustomerProfessional(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsWSProduction(RentaZo.ActivatorLib.cProductBase* product);

    /// <summary>
    /// IsPOSubVendor, IsDisabledPOProfessional and IsRentaZoDocument are consulted only by the
    /// second chain in ImplToProduct, in that order, and a true answer from any of them replaces
    /// the first chain's result.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsPOSubVendor(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsDisabledPOProfessional(RentaZo.ActivatorLib.cProductBase* product);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsRentaZoDocument(RentaZo.ActivatorLib.cProductBase* product);

    /// <summary>
    /// No MarshalAs attribute is needed, because an int crosses as a plain 32-bit value.
    /// ImplToEdition calls this only after ruling out a null pointer, and it treats any value not
    /// in its list as Inexistent.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe int GetEditionCode(RentaZo.ActivatorLib.cEdition* edition);
}
