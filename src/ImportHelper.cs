/*
 * Reads workbook and CSV exports into contract, vendor and item-code data in a MongoDB database,
 * and rebuilds summary collections derived from the stored contracts. CheckBeforeImport sorts
 * paths by kind through IsValidFile, which matches the first worksheet's or the CSV's header
 * against each known layout. Import then sends one path to the reader method for its kind. Each
 * workbook reader walks rows through an ExcelHelper reader, groups consecutive rows sharing a
 * contract ID, and sends each group to DataProvider; small helpers turn its -1 and 0 results into
 * Error entries. The sync methods reload all contracts in batches of ten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using System.Diagnostics;
using MongoDB.Driver;
using CsvHelper;
using System.Globalization;
using ELTEMEX.Code.Data;
using ELTEMEX.Code.Extension;
using ExcelHelper = ELTEMEX.Code.ExcelHelper;

namespace ELTEMEX
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state apart from the database
    /// handle passed in. Each import method opens, reads and closes its own file.
    /// </summary>
    public class ImportHelper
    {
        /// <summary>
        /// Sorts the paths by detected kind. Every kind has a list, even if empty, and unrecognised
        /// or unreadable files are dropped without an error.
        /// </summary>
        public static Dictionary<ImportType, List<string>> CheckBeforeImport(string[] paths)
        {
            // One empty list per kind is created up front, so callers can index any kind without a
            // key check. These twelve kinds are the same twelve that Import dispatches on.
            Dictionary<ImportType, List<string>> data = new Dictionary<ImportType, List<string>>();
            data.Add(ImportType.Item_Code, new List<string>());
            data.Add(ImportType.Proposal, new List<string>());
            data.Add(ImportType.Winning_Bid, new List<string>());
            data.Add(ImportType.Category, new List<string>());
            data.Add(ImportType.Subcontract, new List<string>());
            data.Add(ImportType.Subcontract_Item, new List<string>());
            data.Add(ImportType.Prime_Payment, new List<string>());
            data.Add(ImportType.Subcontract_Payment, new List<string>());
            data.Add(ImportType.Item_Payment, new List<string>());
            data.Add(ImportType.Close_Out_Contract, new List<string>());
            data.Add(ImportType.DBE_Vendor, new List<string>());
            data.Add(ImportType.DBE_Certificates_Numbers, new List<string>());
            ImportType? type;
            foreach (string path in paths)
            {
                // A file that cannot be opened or read is left out like one of no known kind.
                try
                {
                    type = IsValidFile(path);
                }
                catch (Exception e)
                {
                    // The exception is only printed to the console. The caller learns of the
                    // failure only because the path is absent from every list.
                    Console.WriteLine(e.ToString());
                    type = null;
                }
                // IsValidFile also returns null for an extension other than .xlsx or .csv and for
                // a header that matches no layout, so those paths are dropped here as well. The
                // cast unwraps the nullable value once it is known to be set.
                if (type != null) data[(ImportType)type].Add(path);
            }
            return data;
        }
        
        /// <summary>
        /// Runs the reader for one classified path and returns its error list. The two DBE kinds
        /// accept only .csv and the rest accept only .xlsx, so a path passed with a kind that does
        /// not fit its extension comes back with a single "Invalid extension." error without being
        /// read. A workbook passed with the wrong workbook kind fails that reader's header check
        /// instead.
        /// </summary>
        public static List<Error> Import(IMongoDatabase database, ImportType type, string path)
        {
            switch (type)
            {
                case ImportType.Item_Code:
                    return ItemCodeList(database, path);
                case ImportType.Proposal:
                    return Proposal(database, path);
                case ImportType.Winning_Bid:
                    return WinningBid(database, path);
                case ImportType.Category:
                    return Category(database, path);
                case ImportType.Subcontract:
                    return Subcontract(database, path);
                case ImportType.Subcontract_Item:
                    return SubcontractItem(database, path);
                case ImportType.Item_Payment:
                    return ItemPayment(database, path);
                case ImportType.Prime_Payment:
                    return PrimePayment(database, path);
                case ImportType.Subcontract_Payment:
                    return SubcontractPayment(database, path);
                case ImportType.Close_Out_Contract:
                    return CloseOutContract(database, path);
                case ImportType.DBE_Vendor:
                    return DbeVendor(database, path);
                case ImportType.DBE_Certificates_Numbers:
                    return DbeCertificateNumber(database, path);
                // Reached only by an enum value outside the cases above, and it returns null
                // rather than an empty list, so callers that iterate the result must check for it.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decides a file's kind from its extension and header alone, and returns null when nothing
        /// matches. Exceptions from opening or parsing the file are not caught here, apart from the
        /// CSV header checks, so they reach CheckBeforeImport.
        /// </summary>
        private static ImportType? IsValidFile(string path)
        {
            ImportType? type = null;
            // Path.GetExtension returns the last dot suffix including the dot, so a name such as
            // book.xlsx.bak counts as .bak and is not read. Lower-casing lets .XLSX and .CSV match
            // as well.
            string extension = Path.GetExtension(path).ToLower();
            if (extension.Equals(".xlsx"))
            {
                // The stopwatch only times the header checks for the console message below and
                // does not affect the result.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // The package is opened here only for the header checks and disposed at the end of
                // the block. The reader method chosen later through Import opens the file again.
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    // Only the first worksheet is checked. A workbook with no sheets makes First()
                    // throw, and CheckBeforeImport leaves the file out.
                    ExcelWorksheet ws = pk.Workbook.Worksheets.First();
                    // Layouts are tried in this fixed order, and the first reader whose
                    // IsHeaderValid accepts the sheet decides the kind, so if two layouts could
                    // accept one header, the earlier one wins. A new workbook kind needs a reader
                    // here, a case in Import and a list in CheckBeforeImport. Neither DBE kind can
                    // come from a workbook.
                    if (new ExcelHelper.ItemCodeFile(ws, path).IsHeaderValid()) type = ImportType.Item_Code;
                    else if (new ExcelHelper.ProposalFile(ws, path).IsHeaderValid()) type = ImportType.Proposal;
                    else if (new ExcelHelper.WinningBidFile(ws, path).IsHeaderValid()) type = ImportType.Winning_Bid;
                    else if (new ExcelHelper.CategoryFile(ws, path).IsHeaderValid()) type = ImportType.Category;
                    else if (new ExcelHelper.SubcontractFile(ws, path).IsHeaderValid()) type = ImportType.Subcontract;
                    else if (new ExcelHelper.SubcontractItemFile(ws, path).IsHeaderValid()) type = ImportType.Subcontract_Item;
                    else if (new ExcelHelper.PrimePaymentFile(ws, path).IsHeaderValid()) type = ImportType.Prime_Payment;
                    else if (new ExcelHelper.SubcontractPaymentFile(ws, path).IsHeaderValid()) type = ImportType.Subcontract_Payment;
                    else if (new ExcelHelper.ItemPaymentFile(ws, path).IsHeaderValid()) type = ImportType.Item_Payment;
                    else if (new ExcelHelper.CloseOutFile(ws, path).IsHeaderValid()) type = ImportType.Close_Out_Contract;
                }
                sw.Stop();
                Console.WriteLine("Time elapsed for checking '" + Path.GetFileName(path) + "': " + sw.ElapsedMilliseconds);
            }
            else if(extension.Equals(".csv"))
            {
                // The reader and CsvReader are both disposed when the checks end, before the
                // import method reads the file again.
                using (var reader = new StreamReader(path))
                {
                    // InvariantCulture fixes number and date parsing whatever culture the machine
                    // uses. DbeVendor and DbeCertificateNumber read with the same setting, so a
                    // file that passes here is parsed the same way there.
                    using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                    {
                        // Read moves to the first row and ReadHeader takes it as the header, so
                        // ValidateHeader below checks the file's first line.
                        csv.Read();
                        csv.ReadHeader();
                        try
                        {
                            // CsvHelper's ValidateHeader throws when the header lacks a column the
                            // record type maps, so returning normally means a match. The empty
                            // catch turns a mismatch into trying the next layout. The vendor
                            // layout is tried first, so a header valid for both becomes
                            // DBE_Vendor.
                            csv.ValidateHeader<DbeVendor>();
                            type = ImportType.DBE_Vendor;
                        }
                        catch { }
                        // Tried only when the vendor layout failed. It reuses the header already
                        // read, so no second pass over the file is needed.
                        if (type == null)
                        {
                            try
                            {
                                csv.ValidateHeader<ExcelHelper.DbeCertificateNumber>();
                                type = ImportType.DBE_Certificates_Numbers;
                            }
                            catch { }
                        }
                    }
                }
            }
            // Stays null for an unknown extension, for a workbook no reader accepts, and for a CSV
            // matching neither layout.
            return type;
        }

        /// <summary>
        /// Inserts one ItemCode per valid row. The reader's Read returns false once rows run out
        /// and sets error for a row it could not parse; such a row is recorded and skipped, so one
        /// bad row does not stop the others. An exception ends the import with the errors gathered
        /// so far plus one Exception entry, and item codes inserted before it stay in the database.
        /// </summary>
        private static List<Error> ItemCodeList(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.ItemCodeFile file = new ExcelHelper.ItemCodeFile(pk.Workbook.Worksheets.First(), path);
                        // Throwing here sends a sheet with the wrong layout into the catch below,
                        // so the caller gets one Exception error whose message is the text given
                        // here, and no row is read.
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                            }
                            else
                            {
                                // A new instance is made for each row and every field is taken
                                // from the current row, so nothing carries over between rows.
                                ItemCode item = ItemCode.GetInstance();
                                item.Code = file.ItemCode;
                                item.SpecBook = file.SpecBook;
                                item.Description = file.Description;
                                item.Unit = file.Unit;
                                item.UnitSystem = file.UnitSystem;
                                item.ItemType = file.ItemType;
                                item.ItemClass = file.ItemClass;
                                // Any false result is reported as the code already existing. The
                                // row becomes a Database error instead of replacing the stored
                                // code, and the loop moves on to the next row.
                                if (!DataProvider.InsertItemCode(database, item))
                                {
                                    errors.Add(new Error
                                    {
                                        Timestamp = DateTime.Now,
                                        Type = ErrorType.Database,
                                        Path = path,
                                        Message = "The item code '" + file.ItemCode + "' already exists in the database."
                                    });
                                }
                            }
                        }
                        return errors;
                    }
                    catch (Exception e)
                    {
                        // The full exception goes to the console, while the returned Error keeps
                        // only its message.
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            // Reached only for a path whose extension is not .xlsx. Every workbook reader ends
            // with this same single Import error.
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }

        /// <summary>
        /// Upserts one proposal-stage contract per valid row. Rows are not grouped, so a proposal
        /// number that appears on several rows is passed to UpsertProposal once per row, in file
        /// order.
        /// </summary>
        private static List<Error> Proposal(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.ProposalFile file = new ExcelHelper.ProposalFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                            }
                            else
                            {
                                // A proposal number of -1 comes from the reader without an error
                                // and is dropped here without adding anything to the error list.
                                if (file.ProposalNumber == -1)
                                {
                                    continue;
                                }
                                Contract contract = Contract.GetInstance();
                                contract.ContractId = file.ProposalNumber;
                                contract.ProposalStatus = file.Status.toProposalStatus();
                                // Status is set to Proposal for every row, whatever the stored
                                // contract held, while ProposalStatus takes the value converted
                                // from the file's status text.
                                contract.Status = ContractStatus.Proposal;
                                contract.ContractType = file.ProposalType;
                                contract.FundType = file.FundType;
                                contract.DbeCommitment = file.DbeGoalPercent;
                                contract.TotalBidAmount = file.EstimatedAmount;
                                contract.Location = file.Location;
                                contract.County = file.County;
                                contract.Division = file.Division;
                                contract.StartDate = file.StartDate;
                                // A date left at DateTime.MinValue counts as missing. If either
                                // date is missing, BidDays is the day count given in the file.
                                // Otherwise it is the inclusive span between the dates: a fix date
                                // nine days after the start gives 9 + 1 = 10 days.
                                if(file.FixDate == DateTime.MinValue || file.StartDate == DateTime.MinValue)
                                {
                                    contract.BidDays = file.NumberOfTime;
                                }
                                else
                                {
                                    // A fix date one day before the start gives -1 + 1 = 0, which
                                    // is kept as 0. Only a fix date two or more days before the
                                    // start, such as -3 + 1 = -2, is stored as -1.
                                    int period = (file.FixDate - file.StartDate).Days + 1;
                                    if (period < 0) contract.BidDays = -1;
                                    else contract.BidDays = period;
                                }
                                // Called only after every field above is set, so whatever it
                                // derives uses this row's values rather than the new instance's
                                // defaults.
                                contract.UpdateDailyDbeAmount();
                                // Only -1 is treated as failure. Any other return value counts as
                                // success and adds nothing to the list.
                                if (DataProvider.UpsertProposal(database, contract) == -1)
                                {
                                    errors.Add(new Error
                                    {
                                        Timestamp = DateTime.Now,
                                        Type = ErrorType.Database,
                                        Path = path,
                                        Message = "Unable to import the proposal number " + file.ProposalNumber + " to the database."
                                    });
                                }

                            }
                        }
                        return errors;
                    }
                    catch (Exception e)
                    {
                        // Proposals upserted before the exception stay in the database. Nothing in
                        // this method undoes them.
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }
        /// <summary>
        /// Applies winning-bid rows to contracts, grouping runs of consecutive rows with one
        /// contract ID. The first row of a run loads the stored contract, or a blank one, and
        /// copies the contract-level fields. Every row of the run, the first included, adds one
        /// subcontract vendor. A run is written through UpdateWinningBid when the next run starts
        /// and once after the loop, and then both forecast syncs run.
        /// </summary>
        private static List<Error> WinningBid(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.WinningBidFile file = new ExcelHelper.WinningBidFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        // -1 means no run is open yet, so the first valid row starts a run without
                        // writing anything first.
                        int currentProposalNumber = -1;
                        // A placeholder; the first valid row replaces it with the stored contract
                        // or a blank one.
                        Contract contract = Contract.GetInstance();
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                                continue;
                            }
                            // Only consecutive rows are grouped. If a contract ID appears again
                            // after another ID, a second run starts and that contract is loaded
                            // and written again.
                            if (currentProposalNumber != file.ContractId)
                            {
                                if(currentProposalNumber != -1)
                                {
                                    // The finished run is written before the next contract is
                                    // loaded, because the contract variable is replaced a few
                                    // lines below.
                                    errors.AddRange(UpdateWinningBid(database, contract, path));
                                }
                                currentProposalNumber = file.ContractId;
                                contract = DataProvider.GetContract(database, currentProposalNumber);
                                // A contract missing from the database still gets a blank instance
                                // filled from the row. UpdateWinningBid then reports it as skipped
                                // if the update returns 0.
                                if (contract == null) contract = Contract.GetInstance();
                                contract.ContractId = file.ContractId;
                                contract.VendorId = file.VendorId;
                                // Contract-level fields come only from the first row of a run.
                                // Later rows of the same contract add nothing but their
                                // subcontract vendor ID.
                                contract.Status = ContractStatus.In_Progress;
                                contract.ContractType = file.ContractType;
                                contract.DbeCommitment = file.DbeCommitment;
                                contract.TotalBidAmount = file.TotalBidAmount;
                                contract.AwardDate = file.AwardDate;
                                contract.StartDate = file.StartDate;
                                // A bid-day value of -1 from the reader keeps the BidDays already
                                // held by the loaded contract instead of overwriting it.
                                if(file.BidDays != -1) contract.BidDays = file.BidDays;
                                contract.UpdateDailyDbeAmount();
                            }
                            // The new subcontract holds only a vendor ID and is appended to the
                            // Subcontracts list the loaded contract already carried.
                            contract.Subcontracts.Add(new Subcontract
                            {
                                VendorId = file.SubcontractId
                            });
                        }

                        // Writes the last run, since no contract change follows it. It is skipped
                        // when no valid row was read.
                        if (currentProposalNumber != -1)
                        {
                            errors.AddRange(UpdateWinningBid(database, contract, path));
                        }
                        // The forecast syncs run after every run is written, and also when the
                        // file held no valid rows. An exception earlier in the try block skips
                        // them.
                        ContractorForecastHelper.Sync(database);
                        SubcontractorForecastHelper.Sync(database);

                        return errors;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }

        /// <summary>
        /// Turns the result of UpdateWinningBidOfContract into errors: -1 gives a Database error, 0
        /// gives an Import error saying the contract was not found, and any other value gives none.
        /// The returned list is therefore empty or holds one entry.
        /// </summary>
        private static List<Error> UpdateWinningBid(IMongoDatabase database, Contract contract, string path)
        {
            List<Error> errors = new List<Error>();
            int result = DataProvider.UpdateWinningBidOfContract(database, contract);
            if (result == -1)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Database,
                    Path = path,
                    Message = "Unable to import the contract ID " + contract.ContractId + " to the database."
                });
            }
            else if (result == 0)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Import,
                    Path = path,
                    Message = "The winning bid data for the contract ID " + contract.ContractId + " has skipped because it is not found in the database."
                });
            }
            return errors;
        }

        /// <summary>
        /// Collects category rows into a fresh Contract for each run of one proposal number. The
        /// contract holds only its ID and Categories and is handed to UpdateCategory. No stored
        /// contract is read here, so what happens to categories already stored depends on
        /// UpdateCategoryOfContract.
        /// </summary>
        private static List<Error> Category(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.CategoryFile file = new ExcelHelper.CategoryFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        int currentProposalNumber = -1;
                        Contract contract = Contract.GetInstance();
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                                continue;
                            }
                            // Taking the first row's number here makes the change test below false
                            // for that row, so no empty contract is written before the first run.
                            if (currentProposalNumber == -1)
                            {
                                currentProposalNumber = file.ProposalNumber;
                            }
                            if (currentProposalNumber != file.ProposalNumber)
                            {
                                errors.AddRange(UpdateCategory(database, contract, path));
                                currentProposalNumber = file.ProposalNumber;
                                // The fresh instance starts empty, so categories from the previous
                                // run are not carried into the next one.
                                contract = Contract.GetInstance();
                            }
                            contract.ContractId = file.ProposalNumber;
                            contract.Categories.Add(new Category
                            {
                                CategoryNumber = file.CategoryNumber,
                                ProjectNumber = file.ProjectNumber,
                                Description = file.Description
                            });
                        }

                        // Writes the last run. With no valid rows the number is still -1 and
                        // nothing is written.
                        if (currentProposalNumber != -1)
                        {
                            errors.AddRange(UpdateCategory(database, contract, path));
                        }

                        return errors;
                    }
                    catch (Exception e)
                    {
                        // Categories written for runs that finished before the exception stay in
                        // the database.
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }
        /// <summary>
        /// Maps the result of UpdateCategoryOfContract to errors: -1 gives an Exception-type error,
        /// 0 gives an Import error for a contract that was not found, and other values give none.
        /// </summary>
        private static List<Error> UpdateCategory(IMongoDatabase database, Contract contract, string path)
        {
            List<Error> errors = new List<Error>();
            int result = DataProvider.UpdateCategoryOfContract(database, contract);
            if (result == -1)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = path,
                    Message = "Unable to import the contract ID " + contract.ContractId + " to the database."
                });
            }
            else if (result == 0)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Import,
                    Path = path,
                    Message = "The category data for the contract ID " + contract.ContractId + " has skipped because it is not found in the database."
                });
            }
            return errors;
        }
        /// <summary>
        /// Groups consecutive rows by contract ID into a fresh contract that carries the prime
        /// vendor ID and one new subcontract per row. Each group is sent to UpdateSubcontract when
        /// the ID changes and once more at the end.
        /// </summary>
        private static List<Error> Subcontract(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.SubcontractFile file = new ExcelHelper.SubcontractFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        int currentProposalNumber = -1;
                        Contract contract = Contract.GetInstance();
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                                continue;
                            }
                            if (currentProposalNumber == -1)
                            {
                                currentProposalNumber = file.ContractId;
                            }
                            if (currentProposalNumber != file.ContractId)
                            {
                                errors.AddRange(UpdateSubcontract(database, contract, path));
                                currentProposalNumber = file.ContractId;
                                contract = Contract.GetInstance();
                            }
                            contract.ContractId = file.ContractId;
                            // Set on every row, so if rows of one contract give different prime
                            // vendor IDs, the last row of the run decides the value sent.
                            contract.VendorId = file.VendorId;
                            // Each subcontract starts with TotalPaid of 0 and an empty, non-null
                            // payment list rather than values from the database.
                            contract.Subcontracts.Add(new Subcontract
                            {
                                SubcontractNumber = file.SubcontractNumber,
                                VendorId = file.SubcontractVendorId,
                                DbeType = file.DbeType,
                                ApprovedDate = file.ApprovedDate,
                                TotalPaid = 0,
                                SubcontractPayment = new List<SubcontractPayment>()
                            });
                        }

                        if (currentProposalNumber != -1)
                        {
                            errors.AddRange(UpdateSubcontract(database, contract, path));
                        }

                        return errors;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }
        /// <summary>
        /// Maps the result of UpdateSubcontractOfContract to errors: -1 gives an Exception-type
        /// error, 0 gives an Import error for a contract that was not found, and other values give
        /// none.
        /// </summary>
        private static List<Error> UpdateSubcontract(IMongoDatabase database, Contract contract, string path)
        {
            List<Error> errors = new List<Error>();
            int result = DataProvider.UpdateSubcontractOfContract(database, contract);
            if (result == -1)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = path,
                    Message = "Unable to import the contract ID " + contract.ContractId + " to the database."
                });
            }
            else if (result == 0)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Import,
                    Path = path,
                    Message = "The subcontract data for the contract ID " + contract.ContractId + " has skipped because it is not found in the database."
                });
            }
            return errors;
        }
        /// <summary>
        /// Adds item rows to contracts, but only for vendors the contract already has as stored
        /// subcontractors. For each run of one contract ID, it loads those subcontracts keyed by
        /// vendor ID and copies each item's DBE type from the matching subcontract, then sends the
        /// run's items to UpdateSubcontractItem.
        /// </summary>
        private static List<Error> SubcontractItem(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.SubcontractItemFile file = new ExcelHelper.SubcontractItemFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        int currentProposalNumber = -1;
                        // Keyed by subcontract vendor ID and reloaded at the start of every run,
                        // so each row is checked against its own contract's subcontracts.
                        Dictionary<string, Subcontract> subcontractInfo = new Dictionary<string, Subcontract>();
                        Contract contract = Contract.GetInstance();
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                                continue;
                            }
                            if (currentProposalNumber != file.ContractId)
                            {
                                if(currentProposalNumber != -1)
                                {
                                    errors.AddRange(UpdateSubcontractItem(database, contract, path));
                                }
                                currentProposalNumber = file.ContractId;
                                // A fresh contract for each run carries only the ID and this
                                // file's items, not the items already stored.
                                contract = Contract.GetInstance();
                                contract.ContractId = file.ContractId;
                                subcontractInfo = DataProvider.GetSubcontractInfoOfContract(database, currentProposalNumber);
                            }
                            // A row whose vendor is not a stored subcontractor of that contract is
                            // dropped without an error, so it leaves no trace in the returned
                            // list.
                            if (!subcontractInfo.ContainsKey(file.SubcontractVendorId))
                            {
                                continue;
                            }
                            // DbeType is not read from the file but taken from the stored
                            // subcontract. A vendor's items can therefore be imported only after
                            // that vendor is stored as a subcontractor of the contract.
                            contract.Items.Add(new Item
                            {
                                SubcontractVendorId = file.SubcontractVendorId,
                                DbeType = subcontractInfo[file.SubcontractVendorId].DbeType,
                                ProjectNumber = file.ProjectNumber,
                                ItemNumber = file.ItemNumber,
                                ItemCode = file.ItemCode,
                                ItemDescription = file.Description,
                                ItemQuantity = file.ItemQuantity,
                                ItemUnit = file.ItemUnit,
                                ItemPrice = file.ItemPrice
                            });
                        }

                        if (currentProposalNumber != -1)
                        {
                            errors.AddRange(UpdateSubcontractItem(database, contract, path));
                        }

                        return errors;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }

        /// <summary>
        /// Maps the result of UpdateItemOfContract to errors: -1 gives an Exception-type error, 0
        /// gives an Import error for a contract that was not found, and other values give none.
        /// </summary>
        private static List<Error> UpdateSubcontractItem(IMongoDatabase database, Contract contract, string path)
        {
            List<Error> errors = new List<Error>();
            int result = DataProvider.UpdateItemOfContract(database, contract);
            if (result == -1)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = path,
                    Message = "Unable to import the contract ID " + contract.ContractId + " to the database."
                });
            }
            else if (result == 0)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Import,
                    Path = path,
                    Message = "The subcontract item data for the contract ID " + contract.ContractId + " has skipped because it is not found in the database."
                });
            }
            return errors;
        }

        /// <summary>
        /// Builds estimates from item-payment rows grouped two ways: runs of one contract ID, and
        /// runs of one estimate number inside them. A finished estimate joins the contract's
        /// ItemPayments unless the database already holds one with the same estimate number, type
        /// and period end date. A finished contract is sent through AddItemPayment. Afterwards
        /// SyncItemCode rebuilds the item-code payments and the forecast syncs run.
        /// </summary>
        private static List<Error> ItemPayment(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.ItemPaymentFile file = new ExcelHelper.ItemPaymentFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        int currentProposalNumber = -1;
                        // estimateNumber stays -1 until the first valid row, which keeps the
                        // estimate-closing block below from running for that row.
                        int estimateNumber = -1;
                        Contract contract = Contract.GetInstance();
                        // A placeholder that is never stored: the contract block below replaces it
                        // at the first valid row before any estimate is closed.
                        ItemPayment itemPayment = new ItemPayment();
                        List<ItemPayment> itemPayments = new List<ItemPayment>();
                        List<int> allContract = new List<int>();
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                                continue;
                            }
                            // Closes the open estimate when the estimate number or the contract
                            // changes. It must run before the contract block below, so the
                            // estimate goes into the old contract and is checked against that
                            // contract's stored payments. Grouping is by number only, so a row
                            // with the same number but another type or date joins the open
                            // estimate, which keeps its first row's type and date.
                            if ((estimateNumber != file.EstimateNumber || currentProposalNumber != file.ContractId) && estimateNumber != -1)
                            {
                                // itemPayments holds the estimates loaded from the database for
                                // the current contract, so an estimate is compared only with
                                // stored data, not with other estimates in this file.
                                if(!itemPayments.Any(p => p.EstimateNumber == itemPayment.EstimateNumber && p.EstimateType == itemPayment.EstimateType && p.PeriodEndDate.Equals(itemPayment.PeriodEndDate)))
                                {
                                    contract.ItemPayments.Add(itemPayment);
                                }
                                else
                                {
                                    errors.Add(new Error
                                    {
                                        Timestamp = DateTime.Now,
                                        Type = ErrorType.Import,
                                        Path = path,
                                        Message = "Item payments at '" + itemPayment.PeriodEndDate.ToString("yyyy-MM-dd") + "' of the contract ID '" + currentProposalNumber + "' and the estimate number '" + itemPayment.EstimateNumber + "' are skipped because they are duplicated."
                                    });
                                }
                                // On an estimate change alone, the estimate built here collects
                                // the following rows. On a contract change, the next block
                                // replaces it with an identical one built from the same row.
                                estimateNumber = file.EstimateNumber;
                                itemPayment = new ItemPayment
                                {
                                    EstimateNumber = file.EstimateNumber,
                                    EstimateType = file.EstimateType,
                                    PeriodEndDate = file.PeriodEndDate,
                                    Payments = new List<ItemPaymentDetail>()
                                };
                            }
                            // allContract is collected here but never read.
                            if (currentProposalNumber != file.ContractId)
                            {
                                allContract.Add(file.ContractId);
                                if (currentProposalNumber != -1)
                                {
                                    // Sends the previous contract's estimates, which by now
                                    // include the one closed in the block above.
                                    errors.AddRange(AddItemPayment(database, currentProposalNumber, contract.ItemPayments, path));
                                }
                                currentProposalNumber = file.ContractId;
                                estimateNumber = file.EstimateNumber;
                                contract = Contract.GetInstance();
                                contract.ContractId = file.ContractId;
                                // Loaded once for each run of a contract, before any of its
                                // estimates is checked.
                                itemPayments = DataProvider.GetAllItemPaymentsOfContract(database, currentProposalNumber);
                                itemPayment = new ItemPayment
                                {
                                    EstimateNumber = file.EstimateNumber,
                                    EstimateType = file.EstimateType,
                                    PeriodEndDate = file.PeriodEndDate,
                                    Payments = new List<ItemPaymentDetail>()
                                };
                            }
                            // Every row, the first of a run included, adds one detail to whichever
                            // estimate is open after the two blocks above.
                            itemPayment.Payments.Add(new ItemPaymentDetail
                            {
                                ItemNumber = file.ItemNumber,
                                ItemCode = file.ItemCode,
                                ItemDescription = file.Description,
                                ProjectNumber = file.ProjectNumber,
                                CurrentPaidAmount = file.CurrentPaidAmount,
                                CurrentPaidQuantity = file.CurrentPaidQuantity
                            });
                        }

                        // The last estimate and contract are closed here because no change follows
                        // them. With no valid rows both steps are skipped, but the syncs below
                        // still run.
                        if (currentProposalNumber != -1)
                        {
                            if(!itemPayments.Any(p => p.EstimateNumber == itemPayment.EstimateNumber && p.EstimateType == itemPayment.EstimateType && p.PeriodEndDate.Equals(itemPayment.PeriodEndDate)))
                            {
                                contract.ItemPayments.Add(itemPayment);
                            }
                            else
                            {
                                errors.Add(new Error
                                {
                                    Timestamp = DateTime.Now,
                                    Type = ErrorType.Import,
                                    Path = path,
                                    Message = "Item payments at '" + itemPayment.PeriodEndDate.ToString("yyyy-MM-dd") + "' of the contract ID '" + currentProposalNumber + "' and the estimate number '" + itemPayment.EstimateNumber + "' are skipped because they are duplicated."
                                });
                            }
                            // This call is made even when every estimate of the contract was a
                            // duplicate, in which case the list sent is empty.
                            errors.AddRange(AddItemPayment(database, currentProposalNumber, contract.ItemPayments, path));
                        }
                        // SyncItemCode reads every stored contract, so it runs after all of this
                        // file's estimates are written. Its own errors are merged into this
                        // import's list.
                        errors.AddRange(SyncItemCode(database));
                        ContractorForecastHelper.Sync(database);
                        SubcontractorForecastHelper.Sync(database);
                        return errors;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }
        /// <summary>
        /// Takes the contract ID and the payment list separately and maps the result of
        /// AddItemPaymentOfContract: -1 gives an Exception-type error, 0 gives an Import error for
        /// a contract that was not found, and other values give none.
        /// </summary>
        private static List<Error> AddItemPayment(IMongoDatabase database, int contractId, List<ItemPayment> payments, string path)
        {
            List<Error> errors = new List<Error>();
            int result = DataProvider.AddItemPaymentOfContract(database, contractId, payments);
            if (result == -1)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = path,
                    Message = "Unable to import the contract ID " + contractId + " to the database."
                });
            }
            else if (result == 0)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Import,
                    Path = path,
                    Message = "The item payment data for the contract ID " + contractId + " has skipped because it is not found in the database."
                });
            }
            return errors;
        }

        /// <summary>
        /// Each valid row is one prime payment. Rows are grouped in runs of one contract ID, and
        /// each row is compared with the payments stored for that contract. The payments of a run
        /// that are not duplicates are sent through AddPrimePayment when the contract changes and
        /// once after the loop, and then the forecast syncs run.
        /// </summary>
        private static List<Error> PrimePayment(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.PrimePaymentFile file = new ExcelHelper.PrimePaymentFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        int currentProposalNumber = -1;
                        // A placeholder replaced at the first valid row. Within a run it only
                        // holds the run's PrimePayments.
                        Contract contract = Contract.GetInstance();
                        List<PrimePayment> payments = new List<PrimePayment>();
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                                continue;
                            }
                            if (currentProposalNumber != file.ContractId)
                            {
                                if (currentProposalNumber != -1)
                                {
                                    errors.AddRange(AddPrimePayment(database, contract, path));
                                }
                                currentProposalNumber = file.ContractId;
                                contract = Contract.GetInstance();
                                contract.ContractId = file.ContractId;
                                // Stored payments are fetched at the start of each run. Until the
                                // first run they are the empty list created above.
                                payments = DataProvider.GetAllPrimePaymentsOfContract(database, currentProposalNumber);
                            }
                            PrimePayment payment = new PrimePayment
                            {
                                EstimateNumber = file.EstimateNumber,
                                EstimateType = file.EstimateType,
                                PeriodEndDate = file.PeriodEndDate,
                                CurrentAmountPaid = file.CurrentAmountPaid
                            };
                            // A payment counts as a duplicate when its estimate number, estimate
                            // type and period end date all equal those of a stored payment; the
                            // amount is not compared. Rows of this file are compared only with
                            // stored payments, not with each other.
                            if(payments.Any(p => p.EstimateNumber == payment.EstimateNumber && p.EstimateType == payment.EstimateType && p.PeriodEndDate.Equals(payment.PeriodEndDate)))
                            {
                                errors.Add(new Error
                                {
                                    Timestamp = DateTime.Now,
                                    Type = ErrorType.Import,
                                    Path = path,
                                    Message = "Prime payment at '" + payment.PeriodEndDate.ToString("yyyy-MM-dd") + "' of the contract ID '" + currentProposalNumber + "' and the estimate number '" + payment.EstimateNumber + "' is skipped because it is duplicated."
                                });
                            }
                            else
                            {
                                contract.PrimePayments.Add(payment);
                            }
                        }

                        if (currentProposalNumber != -1)
                        {
                            // Writes the last run. A run whose rows were all duplicates still
                            // reaches AddPrimePayment, with an empty list.
                            errors.AddRange(AddPrimePayment(database, contract, path));
                        }

                        ContractorForecastHelper.Sync(database);
                        SubcontractorForecastHelper.Sync(database);

                        return errors;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }

        /// <summary>
        /// Sends the contract's PrimePayments by contract ID. A result of -1 gives an
        /// Exception-type error, 0 gives an Import error for a contract that was not found, and
        /// other values give none.
        /// </summary>
        private static List<Error> AddPrimePayment(IMongoDatabase database, Contract contract, string path)
        {
            List<Error> errors = new List<Error>();
            int result = DataProvider.AddPrimePaymentOfContract(database, contract.ContractId, contract.PrimePayments);
            if (result == -1)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = path,
                    Message = "Unable to import the contract ID " + contract.ContractId + " to the database."
                });
            }
            else if (result == 0)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Import,
                    Path = path,
                    Message = "The prime payment data for the contract ID " + contract.ContractId + " has skipped because it is not found in the database."
                });
            }
            return errors;
        }

        /// <summary>
        /// Imports subcontract payments grouped two ways: runs of one contract ID and, inside them,
        /// runs of one subcontract vendor ID. Each group has its missing dates filled by
        /// FixSubcontractPaymentDate and is then sent through AddSubcontractPayment. A run for a
        /// contract absent from the database is skipped with one Import error. A row matching a
        /// stored payment is skipped with one error for that row.
        /// </summary>
        private static List<Error> SubcontractPayment(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            // skip stays true for the rest of a run whose contract is missing, and is worked out
            // again whenever the contract ID changes.
            bool skip = false;
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.SubcontractPaymentFile file = new ExcelHelper.SubcontractPaymentFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");
                        int currentProposalNumber = -1;
                        // Holds the vendor of the open group, and payments holds that group's new
                        // rows. Both are reset at each contract or vendor change.
                        string currentSubcontractVendorId = "";
                        List<SubcontractPayment> payments = new List<SubcontractPayment>();
                        List<Subcontract> existingPayments = new List<Subcontract>();
                        SubcontractPayment currentPayment;
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                errors.Add(error);
                                continue;
                            }
                            // The remaining rows of a missing contract's run are dropped here
                            // without further errors.
                            if (skip && currentProposalNumber == file.ContractId) {
                                continue;
                            }
                            if (currentProposalNumber != file.ContractId)
                            {
                                // A change of contract first sends the open vendor group. After a
                                // skipped run the list is already empty, and
                                // FixSubcontractPaymentDate and AddSubcontractPayment both return
                                // at once on an empty list, so nothing is sent.
                                if (currentProposalNumber != -1)
                                {
                                    FixSubcontractPaymentDate(database, currentProposalNumber, payments);
                                    errors.AddRange(AddSubcontractPayment(database, currentProposalNumber, currentSubcontractVendorId, payments, path));
                                    payments.Clear();
                                }
                                currentProposalNumber = file.ContractId;
                                // Vendor grouping restarts with the first row of each contract, so
                                // a vendor change that coincides with a contract change is handled
                                // by this branch rather than the vendor branch below.
                                currentSubcontractVendorId = file.SubcontractVendorId;
                                skip = !DataProvider.ContractExists(database, currentProposalNumber);
                                if (skip)
                                {
                                    errors.Add(new Error
                                    {
                                        Timestamp = DateTime.Now,
                                        Type = ErrorType.Import,
                                        Path = path,
                                        Message = "The subcontract payments data for the contract ID " + currentProposalNumber + " have skipped because the contract is not found in the database."
                                    });
                                    // The first row of a missing contract adds no payment.
                                    // existingPayments keeps the previous contract's list, but it
                                    // is not read again until a found contract reloads it.
                                    continue;
                                }
                                // The contract's stored subcontracts with their payments, used for
                                // the duplicate test below.
                                existingPayments = DataProvider.GetAllSubcontractsOfContract(database, currentProposalNumber);
                            }
                            else if(currentSubcontractVendorId != file.SubcontractVendorId)
                            {
                                // A new vendor within the same contract sends the previous
                                // vendor's group. Only consecutive rows are grouped, so a vendor
                                // that appears again later in the contract's run is sent as a
                                // separate group.
                                FixSubcontractPaymentDate(database, currentProposalNumber, payments);
                                errors.AddRange(AddSubcontractPayment(database, currentProposalNumber, currentSubcontractVendorId, payments, path));
                                payments.Clear();
                                currentSubcontractVendorId = file.SubcontractVendorId;
                            }
                            currentPayment = new SubcontractPayment
                            {
                                DatePaid = file.DatePaid,
                                MoneyAmount = file.MoneyAmount
                            };
                            // A row counts as a duplicate only when the same vendor has a stored
                            // payment with the same paid date and the same amount. The test runs
                            // before missing dates are filled, so a row dated DateTime.MinValue is
                            // compared with that value, not with the date it receives later.
                            if (existingPayments.Any(s => s.VendorId == currentSubcontractVendorId && s.SubcontractPayment.Any(p => p.DatePaid.Equals(currentPayment.DatePaid) && p.MoneyAmount == currentPayment.MoneyAmount)))
                            {
                                errors.Add(new Error
                                {
                                    Timestamp = DateTime.Now,
                                    Type = ErrorType.Import,
                                    Path = path,
                                    Message = "Subcontract payment at '" + currentPayment.DatePaid.ToString("yyyy-MM-dd") + "' of the contract ID '" + currentProposalNumber + "' and the subcontract vendor ID '" + currentSubcontractVendorId + "' is skipped because it is duplicated."
                                });
                            }
                            else
                            {
                                payments.Add(currentPayment);
                            }
                        }

                        // The final group is sent only if it holds payments, which it does not
                        // after a skipped last run. The forecast syncs run either way.
                        if (payments.Count > 0)
                        {
                            FixSubcontractPaymentDate(database, currentProposalNumber, payments);
                            errors.AddRange(AddSubcontractPayment(database, currentProposalNumber, currentSubcontractVendorId, payments, path));
                        }

                        ContractorForecastHelper.Sync(database);
                        SubcontractorForecastHelper.Sync(database);

                        return errors;
                    }
                    catch (Exception e)
                    {
                        // Groups sent before the exception stay in the database, and the forecast
                        // syncs do not run.
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }

        /// <summary>
        /// Fills, in place, the DatePaid values that equal DateTime.MinValue. When no payment has a
        /// date, all of them get the contract's award date. Otherwise each missing date takes the
        /// nearest dated payment after it, or failing that the nearest one before it, which may
        /// have been filled earlier in this pass. For example [none, D, none, none] becomes [D, D,
        /// D, D], with the last two filled by the backward search.
        /// </summary>
        private static void FixSubcontractPaymentDate(IMongoDatabase database, int contractId, List<SubcontractPayment> payments)
        {
            // The early return matters: with an empty list the all-missing test below would hold,
            // since zero equals zero, and would trigger an award-date lookup for nothing.
            if (payments.Count == 0) return;
            int count = payments.Count;
            // A single undated payment also falls into this case, since one of one is all of them.
            if (payments.Count(p => p.DatePaid.Equals(DateTime.MinValue)) == count)
            {
                DateTime date = DataProvider.GetAwardDate(database, contractId);
                payments.ForEach(p => p.DatePaid = date);
                return;
            }
            for (int i = 0; i < count; i++)
            {
                if (payments[i].DatePaid.Equals(DateTime.MinValue))
                {
                    if (count == 1)
                    {
                        payments[i].DatePaid = DataProvider.GetAwardDate(database, contractId);
                        continue;
                    }
                    // Searching forward first means a gap takes the date of the payment that
                    // follows it in file order.
                    for (int j = i + 1; j < count; j++)
                    {
                        if (!payments[j].DatePaid.Equals(DateTime.MinValue))
                        {
                            payments[i].DatePaid = payments[j].DatePaid;
                            break;
                        }
                    }
                    // Still undated means no later payment has a date, so the backward search
                    // runs. At least one payment is dated at this point, so one of the two
                    // searches succeeds.
                    if (!payments[i].DatePaid.Equals(DateTime.MinValue)) continue;
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (!payments[j].DatePaid.Equals(DateTime.MinValue))
                        {
                            payments[i].DatePaid = payments[j].DatePaid;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends one vendor group's payments for a contract. An empty list returns no errors
        /// without a database call. Otherwise -1 gives an Exception-type error, 0 gives an Import
        /// error for a contract or vendor that was not found, and other values give none.
        /// </summary>
        public static List<Error> AddSubcontractPayment(IMongoDatabase database, int contractId, string subcontractVendorId, List<SubcontractPayment> payments, string path)
        {
            List<Error> errors = new List<Error>();
            if (payments.Count == 0) return errors;
            int result = DataProvider.AddSubcontractPaymentOfContract(database, contractId, subcontractVendorId, payments);
            if (result == -1)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = path,
                    Message = "Unable to import the contract ID " + contractId + " and the subcontract vendor ID " + subcontractVendorId + " to the database."
                });
            }
            else if (result == 0)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Import,
                    Path = path,
                    Message = "The subcontract payment data for the contract ID " + contractId + " and the subcontract vendor ID " + subcontractVendorId + " has skipped because it is not found in the database."
                });
            }
            return errors;
        }

        /// <summary>
        /// Applies close-out rows to stored contracts. The first row of each run of one contract ID
        /// loads the contract and sets its vendor, close-out date, total paid and fund indicator.
        /// Every row of the run, the first included, sets TotalPaid on the subcontract whose vendor
        /// ID matches. Each loaded contract goes to the CloseOutContract overload that takes a
        /// contract when the next run starts and once at the end.
        /// </summary>
        private static List<Error> CloseOutContract(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".xlsx"))
            {
                using (ExcelPackage pk = new ExcelPackage(new FileInfo(path)))
                {
                    try
                    {
                        ExcelHelper.CloseOutFile file = new ExcelHelper.CloseOutFile(pk.Workbook.Worksheets.First(), path);
                        if (!file.IsHeaderValid()) throw new Exception("Invalid Header.");

                        // index is reused for each row's subcontract lookup; its starting value is
                        // never read.
                        int currentProposalNumber = -1;
                        int index = -1;
                        Contract currentContract = null;
                        while (file.Read(out Error error))
                        {
                            if (error != null)
                            {
                                // The close-out reader's errors carry the path already; it is
                                // set here again.
                                error.Path = path;
                                errors.Add(error);
                                continue;
                            }
                            if (currentProposalNumber != file.ContractId)
                            {
                                // A run whose contract was not found leaves currentContract null
                                // and is not written, so a missing contract adds no error at all.
                                if (currentProposalNumber != -1 && currentContract != null)
                                {
                                    errors.AddRange(CloseOutContract(database, currentContract, path));
                                }
                                currentProposalNumber = file.ContractId;
                                // Unlike the winning-bid import, no blank contract stands in for a
                                // missing one here.
                                currentContract = DataProvider.GetContract(database, currentProposalNumber);

                                if (currentContract == null)
                                {
                                    continue;
                                }
                                currentContract.VendorId = file.VendorId;
                                // .Date drops the time of day, so only the calendar date is
                                // stored.
                                currentContract.CloseOutDate = file.CloseOutDate.Date;
                                currentContract.TotalPaid = file.TotalPaid;
                                currentContract.FundIndicator = file.FundIndicator;
                            }
                            // Catches the later rows of a run whose contract was not found.
                            if (currentContract == null)
                            {
                                continue;
                            }
                            // FindIndex returns the first subcontract with that vendor ID. An
                            // unknown vendor gives -1, and the row changes nothing.
                            index = currentContract.Subcontracts.FindIndex(s => s.VendorId == file.SubcontractVendorId);
                            if (index != -1)
                            {
                                currentContract.Subcontracts[index].TotalPaid = file.SubcontractPayment;
                            }
                        }

                        // currentContract is null here when no row was read or when the last run's
                        // contract was not found. In the second case the earlier runs were already
                        // written at their changes.
                        if (currentContract != null)
                        {
                            errors.AddRange(CloseOutContract(database, currentContract, path));
                        }

                        ContractorForecastHelper.Sync(database);
                        SubcontractorForecastHelper.Sync(database);

                        return errors;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Exception,
                            Path = path,
                            Message = e.Message
                        });
                        return errors;
                    }
                }
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }
        /// <summary>
        /// Writes one closed-out contract and maps the result: -1 gives an Exception-type error, 0
        /// gives an Import error for a contract that was not found, and other values give none.
        /// </summary>
        private static List<Error> CloseOutContract(IMongoDatabase database, Contract contract, string path)
        {
            List<Error> errors = new List<Error>();
            int result = DataProvider.CloseOutContract(database, contract);
            if (result == -1)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = path,
                    Message = "Unable to import the contract ID " + contract.ContractId + " to the database."
                });
            }
            else if (result == 0)
            {
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Import,
                    Path = path,
                    Message = "The data for the contract ID " + contract.ContractId + " has skipped because it is not found in the database."
                });
            }
            return errors;
        }
        /// <summary>
        /// Reads a DBE vendor CSV and upserts the rows that are newer than, or absent from, the
        /// stored vendors. Unlike the workbook readers, there is no try/catch here, so a read or
        /// parse failure reaches the caller of Import as an exception.
        /// </summary>
        private static List<Error> DbeVendor(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".csv"))
            {
                List<DbeVendor> records;
                using (var reader = new StreamReader(path))
                {
                    using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                    {
                        // ToList reads every record while the reader is open, and the using blocks
                        // close the file before any database work starts.
                        records = csv.GetRecords<DbeVendor>().ToList();
                    }
                }
                // Rows whose Action is exactly "Expansion" are dropped. The string comparison is
                // case-sensitive.
                records.RemoveAll(x => x.Action == "Expansion");

                List<DbeVendor> allVendors = DataProvider.GetAllDbeVendors(database);

                List<string> NumbersToBeRemoved = new List<string>();
                int index;
                foreach (DbeVendor record in records)
                {
                    // The file's VendorID column holds the certification number, so it is moved
                    // into CertificationNumber and VendorID is blanked. The lookup and the upsert
                    // below then go by certification number.
                    record.CertificationNumber = record.VendorID;
                    record.VendorID = "";
                    // allVendors is loaded once before the loop, so rows are compared only with
                    // stored vendors, not with each other.
                    index = allVendors.FindIndex(v => v.CertificationNumber == record.CertificationNumber);
                    if (index == -1)
                    {
                        continue;
                    }
                    // A row that expires earlier than the stored vendor is marked for removal. An
                    // equal or later expiry, or a vendor not yet stored, keeps the row.
                    if (record.DateExpiration < allVendors[index].DateExpiration)
                    {
                        NumbersToBeRemoved.Add(record.CertificationNumber);
                        continue;
                    }
                }
                // Removal goes by certification number, so every row with a marked number is
                // removed, including another row of that number with a later expiry.
                NumbersToBeRemoved.ForEach(r => records.RemoveAll(v => v.CertificationNumber == r));

                // Each remaining row is upserted one by one, and each failure is recorded as an
                // error.
                records.ForEach(r =>
                {
                    if (DataProvider.UpsertDbeVendor(database, r) == -1)
                    {
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Database,
                            Path = path,
                            Message = "Unable to import the DBE vendor " + r.CertificationNumber + " to the database."
                        });
                    }
                });

                return errors;
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }
        /// <summary>
        /// Sets VendorID on stored DBE vendors from a CSV that pairs certificate numbers with
        /// vendor IDs, then upserts every stored vendor, whether or not this file changed it.
        /// Certificate numbers not already stored are ignored, and when a number appears twice the
        /// later row wins. As in DbeVendor, read failures are not caught here.
        /// </summary>
        private static List<Error> DbeCertificateNumber(IMongoDatabase database, string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            List<Error> errors = new List<Error>();
            if (extension.Equals(".csv"))
            {
                List<ExcelHelper.DbeCertificateNumber> records;
                using (var reader = new StreamReader(path))
                {
                    using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                    {
                        records = csv.GetRecords<ExcelHelper.DbeCertificateNumber>().ToList();
                    }
                }

                List<DbeVendor> allVendors = DataProvider.GetAllDbeVendors(database);

                int index;
                foreach (ExcelHelper.DbeCertificateNumber record in records)
                {
                    // Stored vendors are matched on CertificationNumber, which the vendor import
                    // fills from its file's VendorID column.
                    index = allVendors.FindIndex(v => v.CertificationNumber == record.CertificateNumber);
                    if (index == -1)
                    {
                        continue;
                    }
                    allVendors[index].VendorID = record.VendorId;
                }

                // The upsert loop runs over allVendors, not the file's records, so the number of
                // database calls follows the number of stored vendors.
                allVendors.ForEach(r =>
                {
                    if (DataProvider.UpsertDbeVendor(database, r) == -1)
                    {
                        errors.Add(new Error
                        {
                            Timestamp = DateTime.Now,
                            Type = ErrorType.Database,
                            Path = path,
                            Message = "Unable to import the DBE vendor " + r.CertificationNumber + " to the database."
                        });
                    }
                });

                return errors;
            }
            errors.Add(new Error
            {
                Timestamp = DateTime.Now,
                Type = ErrorType.Import,
                Path = path,
                Message = "Invalid extension."
            });
            return errors;
        }
        /// <summary>
        /// Rebuilds, for each item code, the list of payments made under it across all contracts,
        /// splitting each paid amount into DBE and non-DBE parts using the contract's per-item
        /// percentages. The whole map is built in memory and written in one UpdateItemCode call,
        /// whose return value is only printed.
        /// </summary>
        public static List<Error> SyncItemCode(IMongoDatabase database)
        {
            List<Error> errors = new List<Error>();
            try
            {
                List<int> allContract = DataProvider.GetContractIds(database, ContractStatusFilter.All);
                int contractPerBatch = 10;
                // Contracts are loaded ten at a time. For example, 23 IDs give ceiling(2.3) = 3
                // batches of 10, 10 and 3, and zero IDs give no batch at all.
                int numberOfBatch = (int)Math.Ceiling((double)allContract.Count / contractPerBatch);
                List<Contract> currentContracts;

                Dictionary<int, double> itemPaymentPercentage;
                Dictionary<string, List<ItemCodePayment>> newItemCodePayments = new Dictionary<string, List<ItemCodePayment>>();

                for (int batchIndex = 0; batchIndex < numberOfBatch; batchIndex++)
                {
                    currentContracts = DataProvider.GetContracts(database, allContract.Skip(batchIndex * contractPerBatch).Take(contractPerBatch).ToList());
                    foreach (Contract contract in currentContracts)
                    {
                        // Keyed by item number. The code below treats each value as the DBE
                        // fraction of that item's payment.
                        itemPaymentPercentage = contract.GetDbeItemPaymentPercentage();
                        foreach (ItemPayment itemPayment in contract.ItemPayments)
                        {
                            foreach (ItemPaymentDetail detail in itemPayment.Payments)
                            {
                                // The key is created even when the item gets only a non-DBE entry,
                                // so every item code paid in any contract appears in the map.
                                if (!newItemCodePayments.ContainsKey(detail.ItemCode))
                                {
                                    newItemCodePayments.Add(detail.ItemCode, new List<ItemCodePayment>());
                                }
                                if (itemPaymentPercentage.ContainsKey(detail.ItemNumber))
                                {
                                    // A fraction of exactly 1 gives one DBE entry for the full
                                    // amount. Any other fraction gives two entries: a fraction of
                                    // 0.4 on 1000 paid gives 400 as DBE and 600 as non-DBE, and a
                                    // fraction of 0 still gives a DBE entry of 0 beside the full
                                    // non-DBE one.
                                    if (itemPaymentPercentage[detail.ItemNumber] == 1)
                                    {
                                        newItemCodePayments[detail.ItemCode].Add(new ItemCodePayment {
                                            ContractId = contract.ContractId,
                                            PrimeVendorId = contract.VendorId,
                                            County = contract.County,
                                            DbeType = true,
                                            Date = itemPayment.PeriodEndDate,
                                            PaidAmount = detail.CurrentPaidAmount
                                        });
                                    }
                                    else
                                    {
                                        newItemCodePayments[detail.ItemCode].Add(new ItemCodePayment
                                        {
                                            ContractId = contract.ContractId,
                                            PrimeVendorId = contract.VendorId,
                                            County = contract.County,
                                            DbeType = true,
                                            Date = itemPayment.PeriodEndDate,
                                            PaidAmount = detail.CurrentPaidAmount * itemPaymentPercentage[detail.ItemNumber]
                                        });
                                        newItemCodePayments[detail.ItemCode].Add(new ItemCodePayment
                                        {
                                            ContractId = contract.ContractId,
                                            PrimeVendorId = contract.VendorId,
                                            County = contract.County,
                                            DbeType = false,
                                            Date = itemPayment.PeriodEndDate,
                                            PaidAmount = detail.CurrentPaidAmount * (1 - itemPaymentPercentage[detail.ItemNumber])
                                        });
                                    }
                                }
                                else
                                {
                                    // An item number absent from the percentage map counts as
                                    // wholly non-DBE.
                                    newItemCodePayments[detail.ItemCode].Add(new ItemCodePayment
                                    {
                                        ContractId = contract.ContractId,
                                        PrimeVendorId = contract.VendorId,
                                        County = contract.County,
                                        DbeType = false,
                                        Date = itemPayment.PeriodEndDate,
                                        PaidAmount = detail.CurrentPaidAmount
                                    });
                                }
                            }
                        }
                    }
                }

                Console.WriteLine("number of updated item code: "+ DataProvider.UpdateItemCode(database, newItemCodePayments));
                return errors;
            }
            catch (Exception e)
            {
                // Any exception, including one from the database, returns one Exception error with
                // an empty Path, since no file is involved. Entries built so far are not written.
                Console.WriteLine(e);
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = "",
                    Message = e.Message
                });
                return errors;
            }
        }

        /// <summary>
        /// Rebuilds the contract item quantity collection from DBE items only. For each contract,
        /// DBE items are merged by item code with summed quantity and extended price, their
        /// payments are gathered by period end date, and each dated entry gets fractions of the
        /// totals, a bin and running sums. The collection is then dropped and refilled;
        /// SyncItemQuantityData replaces the same collection, so whichever runs last decides its
        /// contents.
        /// </summary>
        public static List<Error> SyncDbeItemQuantityData(IMongoDatabase database, Loader loader = null)
        {
            List<Error> errors = new List<Error>();
            try
            {
                // get all contracts
                List<int> allContract = DataProvider.GetContractIds(database, ContractStatusFilter.All);
                int contractPerBatch = 10;
                int numberOfBatch = (int)Math.Ceiling((double)allContract.Count / contractPerBatch);
                int progress = 0;
                List<Contract> currentContracts;
                List<ContractItemQuantity> result = new List<ContractItemQuantity>();
                // Cleared for each contract, so items merge only within one contract. The same
                // item code in two contracts gives two result entries.
                Dictionary<string, ContractItemQuantity> itemsCount = new Dictionary<string, ContractItemQuantity>();
                List<int> dbeItems = new List<int>();
                for (int batchIndex = 0; batchIndex < numberOfBatch; batchIndex++)
                {
                    currentContracts = DataProvider.GetContracts(database, allContract.Skip(batchIndex * contractPerBatch).Take(contractPerBatch).ToList());
                    foreach (Contract contract in currentContracts)
                    {
                        // Clear empties the dictionary, but the entries already copied into result
                        // are separate references and are kept.
                        itemsCount.Clear();
                        dbeItems.Clear();
                        foreach (Item item in contract.Items)
                        {
                            if (!item.DbeType)
                            {
                                continue;
                            }
                            // Item numbers of DBE items, used below to keep only the payment
                            // details that belong to those items.
                            dbeItems.Add(item.ItemNumber);
                            ContractItemQuantity value = ContractItemQuantity.getInstance();
                            value.ContractId = contract.ContractId;
                            value.PrimeVendorId = contract.VendorId;
                            value.StartDate = contract.StartDate;
                            value.ItemDbeType = item.DbeType;
                            value.ItemCode = item.ItemCode;
                            value.ItemDescription = item.ItemDescription;
                            value.ItemQuantity = item.ItemQuantity;
                            value.ItemUnit = item.ItemUnit;
                            // ItemPrice becomes the extended price, unit price times quantity; for
                            // example 12.5 per unit for 40 units gives 500.
                            value.ItemPrice = item.ItemPrice * item.ItemQuantity;
                            // A second DBE item with the same code adds its quantity and extended
                            // price to the first one's entry. The description, unit and start date
                            // stay those of the first item.
                            if (itemsCount.ContainsKey(item.ItemCode))
                            {
                                itemsCount[item.ItemCode].ItemQuantity += value.ItemQuantity;
                                itemsCount[item.ItemCode].ItemPrice += value.ItemPrice;
                            }
                            else
                            {
                                itemsCount.Add(item.ItemCode, value);
                            }
                        }

                        int index;
                        foreach (ItemPayment payment in contract.ItemPayments)
                        {
                            foreach (ItemPaymentDetail detail in payment.Payments)
                            {

                                // A detail counts only when its item number belongs to a DBE item
                                // and its code was collected. A detail with zero amount and zero
                                // quantity is left out, so it adds no date.
                                if (!dbeItems.Contains(detail.ItemNumber)) continue;
                                if (!itemsCount.ContainsKey(detail.ItemCode)) continue;
                                if (detail.CurrentPaidAmount == 0 && detail.CurrentPaidQuantity == 0) continue;
                                // Payments of one item code on one period end date are merged, so
                                // several estimates or item numbers sharing that date end up as
                                // one entry.
                                index = itemsCount[detail.ItemCode].ItemPayments.FindIndex(p => p.Date == payment.PeriodEndDate);
                                if (index == -1)
                                {
                                    // The fractions are shares of the contract's total for that
                                    // code; for example 125 paid against an extended price of 500
                                    // gives 0.25.
                                    itemsCount[detail.ItemCode].ItemPayments.Add(new ContractItemQuantityPayment
                                    {
                                        Date = payment.PeriodEndDate,
                                        PaidAmount = detail.CurrentPaidAmount,
                                        PaidQuantity = detail.CurrentPaidQuantity,
                                        PaidAmountPercentage = detail.CurrentPaidAmount / itemsCount[detail.ItemCode].ItemPrice,
                                        PaidQuantityPercentage = detail.CurrentPaidQuantity / itemsCount[detail.ItemCode].ItemQuantity
                                    });
                                }
                                else
                                {
                                    // Merging recomputes the fractions from the summed amounts,
                                    // which gives the same result as adding the two fractions.
                                    itemsCount[detail.ItemCode].ItemPayments[index].PaidAmount += detail.CurrentPaidAmount;
                                    itemsCount[detail.ItemCode].ItemPayments[index].PaidQuantity += detail.CurrentPaidQuantity;
                                    itemsCount[detail.ItemCode].ItemPayments[index].PaidAmountPercentage =
                                        itemsCount[detail.ItemCode].ItemPayments[index].PaidAmount /
                                        itemsCount[detail.ItemCode].ItemPrice;
                                    itemsCount[detail.ItemCode].ItemPayments[index].PaidQuantityPercentage =
                                        itemsCount[detail.ItemCode].ItemPayments[index].PaidQuantity /
                                        itemsCount[detail.ItemCode].ItemQuantity;
                                }
                            }
                        }
                        result.AddRange(itemsCount.Values);
                    }
                    // Progress is reported once per batch, after its contracts are processed.
                    // Integer division gives, for example, 33, 66 and 100 for three batches, and
                    // the last batch always reports 100.
                    if (loader != null)
                    {
                        // The share of batches done, as the percentage the progress screen shows.
                        progress = (batchIndex + 1) * 100 / numberOfBatch;
                        loader.ReportProgress(progress);
                    }
                }

                for (int i = 0; i < result.Count; i++)
                {
                    double accumulatePaidAmountPercentage = 0,
                        accumulatePaidQuantityPercentage = 0;
                    DateTime startDate = DateTime.MinValue;
                    // Sorting by date first makes the bins and running sums follow time order,
                    // whatever order the estimates were stored in.
                    result[i].ItemPayments = result[i].ItemPayments.OrderBy(p => p.Date).ToList();
                    foreach (ContractItemQuantityPayment payment in result[i].ItemPayments)
                    {
                        if (startDate == DateTime.MinValue)
                        {
                            startDate = payment.Date;
                            payment.Bin = 1;
                        }
                        else
                        {
                            // The first payment is bin 1. Later ones divide their day gap from
                            // that first date by 15.21 and round with Math.Round's default
                            // round-half-to-even. For example, 30 days gives 30 / 15.21 ≈ 1.97,
                            // which rounds to 2 and gives bin 3.
                            payment.Bin = (int)Math.Round((payment.Date - startDate).Days / 15.21) + 1;
                        }
                        // Running sums over the sorted list; fractions of 0.25 and 0.25 give
                        // accumulated values of 0.25 and then 0.5.
                        accumulatePaidAmountPercentage += payment.PaidAmountPercentage;
                        accumulatePaidQuantityPercentage += payment.PaidQuantityPercentage;
                        payment.AccumulatePaidAmountPercentage = accumulatePaidAmountPercentage;
                        payment.AccumulatePaidQuantityPercentage = accumulatePaidQuantityPercentage;
                    }
                }

                // The drop comes first, so the insert is not tried if it fails. If the insert
                // fails after a successful drop, the old contents are already gone. An exception
                // before this point leaves the stored collection untouched.
                if (!DataProvider.DropContractItemQuantity(database))
                {
                    errors.Add(new Error
                    {
                        Timestamp = DateTime.Now,
                        Type = ErrorType.Database,
                        Path = "",
                        Message = "Error when deleting items from the database."
                    });
                }
                else if (!DataProvider.InsertContractItemQuantity(database, result))
                {
                    errors.Add(new Error
                    {
                        Timestamp = DateTime.Now,
                        Type = ErrorType.Database,
                        Path = "",
                        Message = "Error when inserting items into the database."
                    });
                }
                return errors;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = "",
                    Message = e.Message
                });
                return errors;
            }
        }


        /// <summary>
        /// Builds the same per-contract, per-item-code summaries as SyncDbeItemQuantityData, but
        /// from every item, DBE or not. It drops and refills the same collection, so running it
        /// after the DBE-only sync replaces those entries with the full set.
        /// </summary>
        public static List<Error> SyncItemQuantityData(IMongoDatabase database, Loader loader = null)
        {
            List<Error> errors = new List<Error>();
            try
            {
                // get all contracts
                List<int> allContract = DataProvider.GetContractIds(database, ContractStatusFilter.All);
                int contractPerBatch = 10;
                int numberOfBatch = (int)Math.Ceiling((double)allContract.Count / contractPerBatch);
                int progress = 0;
                List<Contract> currentContracts;
                List<ContractItemQuantity> result = new List<ContractItemQuantity>();
                Dictionary<string, ContractItemQuantity> itemsCount = new Dictionary<string, ContractItemQuantity>();
                List<int> itemNumbers = new List<int>();
                for (int batchIndex = 0; batchIndex < numberOfBatch; batchIndex++)
                {
                    currentContracts = DataProvider.GetContracts(database, allContract.Skip(batchIndex * contractPerBatch).Take(contractPerBatch).ToList());
                    foreach (Contract contract in currentContracts)
                    {
                        itemsCount.Clear();
                        itemNumbers.Clear();
                        foreach (Item item in contract.Items)
                        {
                            // Every item number is collected here, so the payment filter below
                            // drops only details whose item number is not on the contract.
                            itemNumbers.Add(item.ItemNumber);
                            ContractItemQuantity value = ContractItemQuantity.getInstance();
                            value.ContractId = contract.ContractId;
                            value.PrimeVendorId = contract.VendorId;
                            value.StartDate = contract.StartDate;
                            // When items of both DBE types share a code, the merged entry keeps
                            // the first item's DbeType, and later items add only quantity and
                            // extended price.
                            value.ItemDbeType = item.DbeType;
                            value.ItemCode = item.ItemCode;
                            value.ItemDescription = item.ItemDescription;
                            value.ItemQuantity = item.ItemQuantity;
                            value.ItemUnit = item.ItemUnit;
                            value.ItemPrice = item.ItemPrice * item.ItemQuantity;
                            if (itemsCount.ContainsKey(item.ItemCode))
                            {
                                itemsCount[item.ItemCode].ItemQuantity += value.ItemQuantity;
                                itemsCount[item.ItemCode].ItemPrice += value.ItemPrice;
                            }
                            else
                            {
                                itemsCount.Add(item.ItemCode, value);
                            }
                        }

                        int index;
                        foreach (ItemPayment payment in contract.ItemPayments)
                        {
                            foreach (ItemPaymentDetail detail in payment.Payments)
                            {

                                if (!itemNumbers.Contains(detail.ItemNumber)) continue;
                                if (!itemsCount.ContainsKey(detail.ItemCode)) continue;
                                // A detail with zero amount and zero quantity creates no dated
                                // entry, so it cannot change the bins below.
                                if (detail.CurrentPaidAmount == 0 && detail.CurrentPaidQuantity == 0) continue;
                                // Details from the same period end date, across estimates and item
                                // numbers, add into one entry per item code.
                                index = itemsCount[detail.ItemCode].ItemPayments.FindIndex(p => p.Date == payment.PeriodEndDate);
                                if (index == -1)
                                {
                                    itemsCount[detail.ItemCode].ItemPayments.Add(new ContractItemQuantityPayment
                                    {
                                        Date = payment.PeriodEndDate,
                                        PaidAmount = detail.CurrentPaidAmount,
                                        PaidQuantity = detail.CurrentPaidQuantity,
                                        PaidAmountPercentage = detail.CurrentPaidAmount / itemsCount[detail.ItemCode].ItemPrice,
                                        PaidQuantityPercentage = detail.CurrentPaidQuantity / itemsCount[detail.ItemCode].ItemQuantity
                                    });
                                }
                                else
                                {
                                    itemsCount[detail.ItemCode].ItemPayments[index].PaidAmount += detail.CurrentPaidAmount;
                                    itemsCount[detail.ItemCode].ItemPayments[index].PaidQuantity += detail.CurrentPaidQuantity;
                                    itemsCount[detail.ItemCode].ItemPayments[index].PaidAmountPercentage =
                                        itemsCount[detail.ItemCode].ItemPayments[index].PaidAmount /
                                        itemsCount[detail.ItemCode].ItemPrice;
                                    itemsCount[detail.ItemCode].ItemPayments[index].PaidQuantityPercentage =
                                        itemsCount[detail.ItemCode].ItemPayments[index].PaidQuantity /
                                        itemsCount[detail.ItemCode].ItemQuantity;
                                }
                            }
                        }
                        result.AddRange(itemsCount.Values);
                    }
                    if (loader != null)
                    {
                        // The share of batches done, as the percentage the progress screen shows.
                        progress = (batchIndex + 1) * 100 / numberOfBatch;
                        loader.ReportProgress(progress);
                    }
                }

                for (int i = 0; i < result.Count; i++)
                {
                    double accumulatePaidAmountPercentage = 0,
                        accumulatePaidQuantityPercentage = 0;
                    DateTime startDate = DateTime.MinValue;
                    result[i].ItemPayments = result[i].ItemPayments.OrderBy(p => p.Date).ToList();
                    foreach (ContractItemQuantityPayment payment in result[i].ItemPayments)
                    {
                        if (startDate == DateTime.MinValue)
                        {
                            startDate = payment.Date;
                            payment.Bin = 1;
                        }
                        else
                        {
                            // Bins count from this code's first paid date within the contract, not
                            // from the contract's start date.
                            payment.Bin = (int)Math.Round((payment.Date - startDate).Days / 15.21) + 1;
                        }
                        accumulatePaidAmountPercentage += payment.PaidAmountPercentage;
                        accumulatePaidQuantityPercentage += payment.PaidQuantityPercentage;
                        payment.AccumulatePaidAmountPercentage = accumulatePaidAmountPercentage;
                        payment.AccumulatePaidQuantityPercentage = accumulatePaidQuantityPercentage;
                    }
                }

                // This drop clears the same collection that SyncDbeItemQuantityData fills, so
                // after both have run the collection holds the output of the later one.
                if (!DataProvider.DropContractItemQuantity(database))
                {
                    errors.Add(new Error
                    {
                        Timestamp = DateTime.Now,
                        Type = ErrorType.Database,
                        Path = "",
                        Message = "Error when deleting items from the database."
                    });
                }
                else if (!DataProvider.InsertContractItemQuantity(database, result))
                {
                    errors.Add(new Error
                    {
                        Timestamp = DateTime.Now,
                        Type = ErrorType.Database,
                        Path = "",
                        Message = "Error when inserting items into the database."
                    });
                }
                return errors;
            }
            catch (Exception e)
            {
                // Only the message is returned, with an empty Path since no single file is
                // involved.
                Console.WriteLine(e);
                errors.Add(new Error
                {
                    Timestamp = DateTime.Now,
                    Type = ErrorType.Exception,
                    Path = "",
                    Message = e.Message
                });
                return errors;
            }
        }
    }
}
