-- The budget module's database, in MariaDB's dialect: the tables, the stored procedures that
-- BudgetDBHelper calls, and the reference rows they read. Each procedure takes the parameters
-- that BudgetDBHelper sends, named without their '@'. Inside a procedure a parameter hides a
-- column of the same name, so such columns are qualified with their table's alias.
-- Safe to load twice: tables and rows already there are kept.

-- Events, their occasions and currencies belong to the larger application; these tables keep
-- only the columns the procedures use.
CREATE TABLE IF NOT EXISTS Country (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Country_Code VARCHAR(50) NOT NULL UNIQUE,
    Currency_Symbol VARCHAR(10) NOT NULL
);

CREATE TABLE IF NOT EXISTS Event (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    EventType_Id INT NOT NULL,
    EventSubTypeId INT NOT NULL,
    Event_Budget DECIMAL(18,2) NULL,
    Country_Id BIGINT NULL
);

CREATE TABLE IF NOT EXISTS Occasion (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Event_Id BIGINT NOT NULL,
    Occ_Name VARCHAR(94) NOT NULL,
    Occ_Date DATETIME NOT NULL,
    Occ_Time DATETIME NOT NULL
);

-- Budget categories; category 1 is the venue category.
CREATE TABLE IF NOT EXISTS ItemMaster (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Item_Name VARCHAR(50) NOT NULL,
    Item_Persen DECIMAL(5,2) NOT NULL DEFAULT 0,
    Color_Name VARCHAR(50) NULL,
    CreatedBy BIGINT NULL,
    CreatedOn DATETIME NULL,
    UpdatedBy BIGINT NULL,
    UpdatedOn DATETIME NULL
);

-- Default line names per event type, each with its share of the category's amount.
CREATE TABLE IF NOT EXISTS ItemNameDefault (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Event_Type INT NOT NULL,
    Item_Id BIGINT NOT NULL,
    Default_Name VARCHAR(100) NOT NULL,
    Item_Percentage DECIMAL(5,2) NOT NULL
);

CREATE TABLE IF NOT EXISTS BudgetMaster (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Event_Id BIGINT NOT NULL,
    Budget_Name VARCHAR(100) NOT NULL,
    Color_Name VARCHAR(50) NULL,
    CreatedBy BIGINT NULL,
    CreatedOn DATETIME NULL,
    UpdatedBy BIGINT NULL,
    UpdatedOn DATETIME NULL,
    Is_Deleted TINYINT UNSIGNED NOT NULL DEFAULT 0
);

-- A budget line. UpdatedOn is set on insert, since the readers cannot take a NULL one.
CREATE TABLE IF NOT EXISTS BudgetItem (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Budget_Id BIGINT NOT NULL,
    Item_Id BIGINT NOT NULL,
    Event_Id BIGINT NOT NULL,
    Budget_Amount DECIMAL(18,2) NOT NULL,
    Actual_Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
    Unpaid_Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
    Note VARCHAR(100) NULL,
    Payment_Reminder_Date DATETIME NOT NULL,
    CreatedBy BIGINT NULL,
    CreatedOn DATETIME NULL,
    UpdatedBy BIGINT NULL,
    UpdatedOn DATETIME NOT NULL,
    Is_Deleted TINYINT UNSIGNED NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS BudgetItemLog (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Budget_Item_Id BIGINT NOT NULL,
    Budget_Id BIGINT NOT NULL,
    Item_Id BIGINT NOT NULL,
    Event_Id BIGINT NOT NULL,
    Budget_Amount DECIMAL(18,2) NULL,
    Note VARCHAR(100) NULL,
    Payment_Reminder_Date DATETIME NULL,
    CreatedBy BIGINT NULL,
    CreatedOn DATETIME NULL
);

-- Payment_Status: 1 paid, 0 pending.
CREATE TABLE IF NOT EXISTS BudgetPayment (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Budget_Item_Id BIGINT NOT NULL,
    Event_Id BIGINT NOT NULL,
    Amount DECIMAL(18,2) NOT NULL,
    Date_Of_Payment DATETIME NOT NULL,
    Pay_Method INT NULL,
    Payment_Name VARCHAR(50) NULL,
    Payment_Status TINYINT UNSIGNED NOT NULL,
    ReminderFlag TINYINT UNSIGNED NOT NULL,
    CreatedBy BIGINT NULL,
    CreatedOn DATETIME NULL,
    UpdatedBy BIGINT NULL,
    UpdatedOn DATETIME NULL
);

CREATE TABLE IF NOT EXISTS BudgetPaymentLog (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Payment_Id BIGINT NOT NULL,
    Amount DECIMAL(18,2) NULL,
    Date_Of_Payment DATETIME NULL,
    Payment_Name VARCHAR(50) NULL,
    Payment_Status TINYINT UNSIGNED NULL,
    Event_Id BIGINT NOT NULL,
    CreatedBy BIGINT NULL,
    CreatedOn DATETIME NULL
);

-- Payment reminders sent.
CREATE TABLE IF NOT EXISTS PaymentNotiLog (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Payment_Id BIGINT NOT NULL,
    Payment_Log_Date DATETIME NOT NULL
);

CREATE TABLE IF NOT EXISTS BudgetCatMaster (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    Cat_Name VARCHAR(100) NOT NULL,
    Parent_Id BIGINT NOT NULL,
    Allocated_Amt DECIMAL(18,2) NULL,
    Event_Id BIGINT NOT NULL,
    Payment_Reminder_Date DATETIME NULL,
    CreatedBy BIGINT NULL,
    CreatedOn DATETIME NULL
);

-- Reference rows.
INSERT IGNORE INTO Country (Id, Country_Code, Currency_Symbol) VALUES
    (1, 'INR', '₹'), (2, 'USD', '$'), (3, 'GBP', '£'), (4, 'EUR', '€');

INSERT IGNORE INTO ItemMaster (Id, Item_Name, Item_Persen, Color_Name) VALUES
    (1, 'Venue', 40, 'Red'), (2, 'Catering', 25, 'Orange'), (3, 'Decoration', 10, 'Green'),
    (4, 'Photography', 10, 'Blue'), (5, 'Attire', 10, 'Purple'), (6, 'Invitations', 5, 'Teal');

INSERT IGNORE INTO ItemNameDefault (Id, Event_Type, Item_Id, Default_Name, Item_Percentage) VALUES
    (1, 1, 1, 'Venue', 100),
    (2, 1, 2, 'Food', 70), (3, 1, 2, 'Drinks', 30),
    (4, 1, 3, 'Flowers', 60), (5, 1, 3, 'Lighting', 40),
    (6, 1, 4, 'Photographer', 60), (7, 1, 4, 'Videographer', 40),
    (8, 1, 5, 'Bride Attire', 50), (9, 1, 5, 'Groom Attire', 50),
    (10, 1, 6, 'Invitation Cards', 100);

-- The sample event for the example program.
INSERT IGNORE INTO Event (Id, EventType_Id, EventSubTypeId, Event_Budget, Country_Id) VALUES
    (1, 1, 1, NULL, 1);
INSERT IGNORE INTO Occasion (Id, Event_Id, Occ_Name, Occ_Date, Occ_Time) VALUES
    (1, 1, 'Mehendi', '2027-02-10', '2027-02-10 18:00:00'),
    (2, 1, 'Reception', '2027-02-12', '2027-02-12 19:30:00');

DELIMITER //

-- Events and occasions

CREATE OR REPLACE PROCEDURE spGetEventTypeAndSubTypeById(IN EventId BIGINT)
BEGIN
    SELECT e.EventType_Id, e.EventSubTypeId FROM Event e WHERE e.Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spGetEventOcc(IN EventId BIGINT)
BEGIN
    SELECT o.Id, o.Occ_Name, o.Occ_Date, o.Occ_Time FROM Occasion o
    WHERE o.Event_Id = EventId ORDER BY o.Occ_Date, o.Occ_Time, o.Id;
END//

CREATE OR REPLACE PROCEDURE spGetOccName(IN OccId BIGINT)
BEGIN
    SELECT o.Occ_Name FROM Occasion o WHERE o.Id = OccId;
END//

-- The event's budget and currency

CREATE OR REPLACE PROCEDURE spGetWeddingBudAmt(IN EventId BIGINT)
BEGIN
    SELECT IFNULL(e.Event_Budget, 0) FROM Event e WHERE e.Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spUpdateWeddingBudget(IN BudgetAmt DECIMAL(18,2), IN EventId BIGINT, IN CountryId BIGINT)
BEGIN
    UPDATE Event e SET e.Event_Budget = BudgetAmt, e.Country_Id = CountryId WHERE e.Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spGetCurrencyId(IN CurCode VARCHAR(50))
BEGIN
    SELECT c.Id FROM Country c WHERE c.Country_Code = CurCode;
END//

CREATE OR REPLACE PROCEDURE spGetCurrencySymbol(IN EventId BIGINT)
BEGIN
    SELECT c.Currency_Symbol FROM Event e JOIN Country c ON c.Id = e.Country_Id WHERE e.Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spGetCurrCodeSymbol(IN EventId BIGINT)
BEGIN
    SELECT c.Id AS Country_Id, c.Country_Code, c.Currency_Symbol
    FROM Event e JOIN Country c ON c.Id = e.Country_Id WHERE e.Id = EventId;
END//

-- The event's budget next to the sum of its lines.
CREATE OR REPLACE PROCEDURE spGetBudAmtEstiAmt(IN EventId BIGINT)
BEGIN
    SELECT IFNULL(e.Event_Budget, 0) AS Event_Budget,
        (SELECT IFNULL(SUM(bi.Budget_Amount), 0) FROM BudgetItem bi
         WHERE bi.Event_Id = EventId AND bi.Is_Deleted = 0) AS Estimated_Budget
    FROM Event e WHERE e.Id = EventId;
END//

-- Categories

CREATE OR REPLACE PROCEDURE spGetItemMaster()
BEGIN
    SELECT im.Id, im.Item_Name, im.Item_Persen, im.Color_Name FROM ItemMaster im ORDER BY im.Id;
END//

CREATE OR REPLACE PROCEDURE spStoreItemMaster(IN ItemName VARCHAR(50), IN CreatedBy BIGINT, IN CreatedOn DATETIME)
BEGIN
    INSERT INTO ItemMaster (Item_Name, CreatedBy, CreatedOn) VALUES (ItemName, CreatedBy, CreatedOn);
END//

CREATE OR REPLACE PROCEDURE spUpdateItemMaster(IN ItemId BIGINT, IN ItemName VARCHAR(50), IN UpdatedBy BIGINT, IN UpdatedOn DATETIME)
BEGIN
    UPDATE ItemMaster im SET im.Item_Name = ItemName, im.UpdatedBy = UpdatedBy, im.UpdatedOn = UpdatedOn
    WHERE im.Id = ItemId;
END//

CREATE OR REPLACE PROCEDURE spGetItemNameDefault(IN EventType INT)
BEGIN
    SELECT d.Default_Name, d.Item_Id, d.Item_Percentage AS item_percentage FROM ItemNameDefault d
    WHERE d.Event_Type = EventType ORDER BY d.Id;
END//

CREATE OR REPLACE PROCEDURE spGetBudgetCatMasterId(IN CatName VARCHAR(100), IN ParentId BIGINT, IN AllocatedAmt DECIMAL(18,2),
    IN EventId BIGINT, IN PaymentReminderDate DATETIME, IN CreatedBy BIGINT, IN CreatedOn DATETIME)
BEGIN
    SELECT c.Id FROM BudgetCatMaster c
    WHERE c.Cat_Name = CatName AND c.Parent_Id = ParentId AND c.Allocated_Amt = AllocatedAmt AND c.Event_Id = EventId
        AND c.Payment_Reminder_Date = PaymentReminderDate AND c.CreatedBy = CreatedBy AND c.CreatedOn = CreatedOn
    ORDER BY c.Id DESC LIMIT 1;
END//

CREATE OR REPLACE PROCEDURE spStoreBudgetCatMaster(IN CatName VARCHAR(100), IN ParentId BIGINT, IN AllocatedAmt DECIMAL(18,2),
    IN EventId BIGINT, IN PaymentReminderDate DATETIME, IN CreatedBy BIGINT, IN CreatedOn DATETIME)
BEGIN
    INSERT INTO BudgetCatMaster (Cat_Name, Parent_Id, Allocated_Amt, Event_Id, Payment_Reminder_Date, CreatedBy, CreatedOn)
    VALUES (CatName, ParentId, AllocatedAmt, EventId, PaymentReminderDate, CreatedBy, CreatedOn);
END//

-- Budgets (BudgetMaster); a deleted budget keeps its rows with Is_Deleted = 1.

CREATE OR REPLACE PROCEDURE spStoreBudgetName(IN BudgetName VARCHAR(100), IN CreatedBy BIGINT, IN CreatedOn DATETIME, IN EventId BIGINT)
BEGIN
    INSERT INTO BudgetMaster (Budget_Name, CreatedBy, CreatedOn, Event_Id) VALUES (BudgetName, CreatedBy, CreatedOn, EventId);
END//

CREATE OR REPLACE PROCEDURE spGetBudgetNameId(IN BudgetName VARCHAR(100), IN CreatedBy BIGINT, IN CreatedOn DATETIME, IN EventId BIGINT)
BEGIN
    SELECT bm.Id FROM BudgetMaster bm
    WHERE bm.Budget_Name = BudgetName AND bm.CreatedBy = CreatedBy AND bm.CreatedOn = CreatedOn AND bm.Event_Id = EventId
    ORDER BY bm.Id DESC LIMIT 1;
END//

CREATE OR REPLACE PROCEDURE spAddBudgetMaster(IN BudgetName VARCHAR(100), IN EventId BIGINT, IN CreatedBy BIGINT, IN ColorName VARCHAR(50))
BEGIN
    INSERT INTO BudgetMaster (Budget_Name, Event_Id, CreatedBy, Color_Name, CreatedOn) VALUES (BudgetName, EventId, CreatedBy, ColorName, NOW());
END//

CREATE OR REPLACE PROCEDURE spGetBudgetMaster(IN EventId BIGINT)
BEGIN
    SELECT bm.Id, bm.Budget_Name FROM BudgetMaster bm WHERE bm.Event_Id = EventId AND bm.Is_Deleted = 0 ORDER BY bm.Id;
END//

CREATE OR REPLACE PROCEDURE spGetBudgetName(IN BudgetId BIGINT)
BEGIN
    SELECT bm.Budget_Name FROM BudgetMaster bm WHERE bm.Id = BudgetId;
END//

CREATE OR REPLACE PROCEDURE spUpdateBudgetName(IN BudgetId BIGINT, IN BudgetName VARCHAR(100), IN UpdatedBy BIGINT, IN UpdatedOn DATETIME)
BEGIN
    UPDATE BudgetMaster bm SET bm.Budget_Name = BudgetName, bm.UpdatedBy = UpdatedBy, bm.UpdatedOn = UpdatedOn WHERE bm.Id = BudgetId;
END//

CREATE OR REPLACE PROCEDURE spDeleteBudget(IN BudgetId BIGINT, IN UpdatedBy BIGINT, IN UpdatedOn DATETIME, IN EventId BIGINT)
BEGIN
    UPDATE BudgetMaster bm SET bm.Is_Deleted = 1, bm.UpdatedBy = UpdatedBy, bm.UpdatedOn = UpdatedOn
    WHERE bm.Id = BudgetId AND bm.Event_Id = EventId;
    UPDATE BudgetItem bi SET bi.Is_Deleted = 1, bi.UpdatedBy = UpdatedBy, bi.UpdatedOn = UpdatedOn
    WHERE bi.Budget_Id = BudgetId AND bi.Event_Id = EventId;
END//

-- Budget lines (BudgetItem)

CREATE OR REPLACE PROCEDURE spStoreBudgetMgnt(IN BudgetId BIGINT, IN ItemId BIGINT, IN BudgetAmount DECIMAL(18,2), IN ActualAmount DECIMAL(18,2),
    IN CreatedBy BIGINT, IN CreatedOn DATETIME, IN EventId BIGINT, IN Note VARCHAR(100), IN UnpaidAmount DECIMAL(18,2), IN PaymentReminderDate DATETIME)
BEGIN
    INSERT INTO BudgetItem (Budget_Id, Item_Id, Budget_Amount, Actual_Amount, Unpaid_Amount, Note, Payment_Reminder_Date,
        CreatedBy, CreatedOn, Event_Id, UpdatedOn)
    VALUES (BudgetId, ItemId, BudgetAmount, ActualAmount, UnpaidAmount, Note, PaymentReminderDate, CreatedBy, CreatedOn, EventId, CreatedOn);
END//

CREATE OR REPLACE PROCEDURE sp_GetBudgetItemDataByBgtId(IN BudgetMastId BIGINT, IN EventId BIGINT)
BEGIN
    SELECT bi.Id, bi.Item_Id FROM BudgetItem bi WHERE bi.Budget_Id = BudgetMastId AND bi.Event_Id = EventId AND bi.Is_Deleted = 0;
END//

CREATE OR REPLACE PROCEDURE spGetBudgetData(IN EventId BIGINT)
BEGIN
    SELECT bi.Id, bi.Budget_Id, bm.Budget_Name, bi.Item_Id, im.Item_Name, bi.Budget_Amount, bi.Actual_Amount, bi.Unpaid_Amount
    FROM BudgetItem bi JOIN BudgetMaster bm ON bm.Id = bi.Budget_Id JOIN ItemMaster im ON im.Id = bi.Item_Id
    WHERE bi.Event_Id = EventId AND bi.Is_Deleted = 0 AND bm.Is_Deleted = 0 ORDER BY bi.Id;
END//

CREATE OR REPLACE PROCEDURE spGetBudgetDataById(IN BudgetId BIGINT, IN EventId BIGINT)
BEGIN
    SELECT bi.Id, bi.Budget_Id, bm.Budget_Name, bi.Item_Id, im.Item_Name, bi.Budget_Amount, bi.Actual_Amount, bi.Note,
        bi.UpdatedOn, bi.Unpaid_Amount, bi.Payment_Reminder_Date
    FROM BudgetItem bi JOIN BudgetMaster bm ON bm.Id = bi.Budget_Id JOIN ItemMaster im ON im.Id = bi.Item_Id
    WHERE bi.Budget_Id = BudgetId AND bi.Event_Id = EventId AND bi.Is_Deleted = 0 AND bm.Is_Deleted = 0 ORDER BY bi.Id;
END//

CREATE OR REPLACE PROCEDURE spGetBudgetDataWeb(IN EventId BIGINT, IN BudgetId BIGINT)
BEGIN
    SELECT bi.Id, bi.Budget_Id, bm.Budget_Name, bi.Item_Id, im.Item_Name, bi.Note, bi.Payment_Reminder_Date,
        bi.Budget_Amount, bi.Actual_Amount, bi.Unpaid_Amount
    FROM BudgetItem bi JOIN BudgetMaster bm ON bm.Id = bi.Budget_Id JOIN ItemMaster im ON im.Id = bi.Item_Id
    WHERE bi.Event_Id = EventId AND bi.Budget_Id = BudgetId AND bi.Is_Deleted = 0 AND bm.Is_Deleted = 0 ORDER BY bi.Id;
END//

-- The event's lines of one category: the callers pass a category id as BudgetId.
CREATE OR REPLACE PROCEDURE spGetBudgetItemDetails(IN EventId BIGINT, IN BudgetId BIGINT)
BEGIN
    SELECT bi.Id, bi.Budget_Id, bm.Budget_Name, bi.Item_Id, im.Item_Name, bi.Budget_Amount, bi.Actual_Amount, bi.Unpaid_Amount
    FROM BudgetItem bi JOIN BudgetMaster bm ON bm.Id = bi.Budget_Id JOIN ItemMaster im ON im.Id = bi.Item_Id
    WHERE bi.Event_Id = EventId AND bi.Item_Id = BudgetId AND bi.Is_Deleted = 0 AND bm.Is_Deleted = 0 ORDER BY bi.Id;
END//

CREATE OR REPLACE PROCEDURE spUpdateBudgetItem(IN BudgetItemId BIGINT, IN BudgetId BIGINT, IN ItemId BIGINT, IN BudgetAmount DECIMAL(18,2),
    IN Note VARCHAR(100), IN UpdatedBy BIGINT, IN UpdatedOn DATETIME, IN EventId BIGINT, IN PaymentReminderDate DATETIME)
BEGIN
    UPDATE BudgetItem bi SET bi.Budget_Id = BudgetId, bi.Item_Id = ItemId, bi.Budget_Amount = BudgetAmount, bi.Note = Note,
        bi.UpdatedBy = UpdatedBy, bi.UpdatedOn = UpdatedOn, bi.Payment_Reminder_Date = PaymentReminderDate
    WHERE bi.Id = BudgetItemId AND bi.Event_Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spStoreBudgetItemLog(IN BudgetItemId BIGINT, IN BudgetId BIGINT, IN ItemId BIGINT, IN BudgetAmount DECIMAL(18,2),
    IN CreatedBy BIGINT, IN CreatedOn DATETIME, IN EventId BIGINT, IN Note VARCHAR(100), IN PaymentReminderDate DATETIME)
BEGIN
    INSERT INTO BudgetItemLog (Budget_Item_Id, Budget_Id, Item_Id, Event_Id, Budget_Amount, Note, Payment_Reminder_Date, CreatedBy, CreatedOn)
    VALUES (BudgetItemId, BudgetId, ItemId, EventId, BudgetAmount, Note, PaymentReminderDate, CreatedBy, CreatedOn);
END//

CREATE OR REPLACE PROCEDURE spGetBudgetActualAmt(IN BudgetItemId BIGINT, IN EventId BIGINT)
BEGIN
    SELECT bi.Actual_Amount, bi.Unpaid_Amount FROM BudgetItem bi WHERE bi.Id = BudgetItemId AND bi.Event_Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spUpdateBudgetActualAmt(IN BudgetItemId BIGINT, IN EventId BIGINT, IN ActualAmt DECIMAL(18,2), IN UnpaidAmt DECIMAL(18,2))
BEGIN
    UPDATE BudgetItem bi SET bi.Actual_Amount = ActualAmt, bi.Unpaid_Amount = UnpaidAmt WHERE bi.Id = BudgetItemId AND bi.Event_Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spGetBudgetItemAmt(IN BudgetId BIGINT, IN EventId BIGINT)
BEGIN
    SELECT IFNULL(SUM(bi.Budget_Amount), 0) FROM BudgetItem bi WHERE bi.Budget_Id = BudgetId AND bi.Event_Id = EventId AND bi.Is_Deleted = 0;
END//

-- The line's estimate.
CREATE OR REPLACE PROCEDURE spGetBEstimatedAmt(IN BudgetItemId BIGINT, IN EventId BIGINT)
BEGIN
    SELECT bi.Budget_Amount FROM BudgetItem bi WHERE bi.Id = BudgetItemId AND bi.Event_Id = EventId;
END//

-- Payments

CREATE OR REPLACE PROCEDURE spStoreBudgetPayment(IN BudgetItemId BIGINT, IN BAmount DECIMAL(18,2), IN BDateOfPayment DATETIME, IN BPayMethod INT,
    IN CreatedBy BIGINT, IN CreatedOn DATETIME, IN EventId BIGINT, IN PaymentName VARCHAR(50), IN PaymentStatus TINYINT UNSIGNED,
    IN RemainderFlag TINYINT UNSIGNED)
BEGIN
    INSERT INTO BudgetPayment (Budget_Item_Id, Amount, Date_Of_Payment, Pay_Method, CreatedBy, CreatedOn, Event_Id, Payment_Name,
        Payment_Status, ReminderFlag)
    VALUES (BudgetItemId, BAmount, BDateOfPayment, BPayMethod, CreatedBy, CreatedOn, EventId, PaymentName, PaymentStatus, RemainderFlag);
END//

CREATE OR REPLACE PROCEDURE spGetBudgetPayment(IN BudgetItemId BIGINT, IN EventId BIGINT)
BEGIN
    SELECT p.Id, p.Amount, p.Date_Of_Payment, p.Payment_Name, p.Payment_Status, p.ReminderFlag FROM BudgetPayment p
    WHERE p.Budget_Item_Id = BudgetItemId AND p.Event_Id = EventId ORDER BY p.Date_Of_Payment, p.Id;
END//

CREATE OR REPLACE PROCEDURE spGetBudgetPaymentById(IN BudgetItemId BIGINT, IN PaymentId BIGINT)
BEGIN
    SELECT p.Id, p.Amount, p.Date_Of_Payment, p.Payment_Name, p.Payment_Status, p.ReminderFlag FROM BudgetPayment p
    WHERE p.Id = PaymentId AND p.Budget_Item_Id = BudgetItemId;
END//

CREATE OR REPLACE PROCEDURE spGetBPaymentDetails(IN BpaymentId BIGINT, IN BudgetItemId BIGINT, IN EventId BIGINT)
BEGIN
    SELECT p.Amount, p.Date_Of_Payment, p.Pay_Method, p.Payment_Name, p.Payment_Status, p.ReminderFlag FROM BudgetPayment p
    WHERE p.Id = BpaymentId AND p.Budget_Item_Id = BudgetItemId AND p.Event_Id = EventId;
END//

-- The updating user and time go into UpdatedBy and UpdatedOn; the creation columns keep theirs.
CREATE OR REPLACE PROCEDURE spUpdateBudgetPayment(IN BPaymentId BIGINT, IN BudgetItemId BIGINT, IN EventId BIGINT, IN BAmount DECIMAL(18,2),
    IN BDateOfPayment DATETIME, IN PaymentName VARCHAR(50), IN PaymentStatus TINYINT UNSIGNED, IN CreatedBy BIGINT, IN CreatedOn DATETIME,
    IN RemainderFlag TINYINT UNSIGNED)
BEGIN
    UPDATE BudgetPayment p SET p.Amount = BAmount, p.Date_Of_Payment = BDateOfPayment, p.Payment_Name = PaymentName,
        p.Payment_Status = PaymentStatus, p.ReminderFlag = RemainderFlag, p.UpdatedBy = CreatedBy, p.UpdatedOn = CreatedOn
    WHERE p.Id = BPaymentId AND p.Budget_Item_Id = BudgetItemId AND p.Event_Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spStoreBPaymentLog(IN BPaymentId BIGINT, IN BAmount DECIMAL(18,2), IN BDateOfPayment DATETIME, IN PaymentName VARCHAR(50),
    IN PaymentStatus TINYINT UNSIGNED, IN EventId BIGINT, IN CreatedBy BIGINT, IN CreatedOn DATETIME)
BEGIN
    INSERT INTO BudgetPaymentLog (Payment_Id, Amount, Date_Of_Payment, Payment_Name, Payment_Status, Event_Id, CreatedBy, CreatedOn)
    VALUES (BPaymentId, BAmount, BDateOfPayment, PaymentName, PaymentStatus, EventId, CreatedBy, CreatedOn);
END//

CREATE OR REPLACE PROCEDURE spDeleteBudgetPayment(IN PaymentId BIGINT, IN EventId BIGINT)
BEGIN
    DELETE FROM BudgetPayment WHERE Id = PaymentId AND Event_Id = EventId;
END//

CREATE OR REPLACE PROCEDURE spDeleteBudgetPaymentByBgtItsId(IN BudgetItemId BIGINT, IN EventId BIGINT)
BEGIN
    DELETE FROM BudgetPayment WHERE Budget_Item_Id = BudgetItemId AND Event_Id = EventId;
END//

-- Every payment of the event's lines that are not deleted.
CREATE OR REPLACE PROCEDURE spGetEventBudgetPayment(IN EventId BIGINT)
BEGIN
    SELECT p.Budget_Item_Id, p.Amount, p.Date_Of_Payment, p.Payment_Name, p.Event_Id, p.Payment_Status
    FROM BudgetPayment p JOIN BudgetItem bi ON bi.Id = p.Budget_Item_Id
    WHERE p.Event_Id = EventId AND bi.Is_Deleted = 0 ORDER BY p.Id;
END//

-- Payment reminders: unpaid payments with the reminder flag set, due on the given day.

CREATE OR REPLACE PROCEDURE spGetBudgetRemiderPayment(IN CurrDate DATETIME, IN EventId BIGINT)
BEGIN
    SELECT p.Id, p.Budget_Item_Id, p.Amount, p.Date_Of_Payment, p.Payment_Name, p.Event_Id, p.Payment_Status
    FROM BudgetPayment p JOIN BudgetItem bi ON bi.Id = p.Budget_Item_Id
    WHERE p.Event_Id = EventId AND bi.Is_Deleted = 0 AND p.ReminderFlag = 1 AND p.Payment_Status <> 1
        AND DATE(p.Date_Of_Payment) = DATE(CurrDate)
    ORDER BY p.Id;
END//

CREATE OR REPLACE PROCEDURE spStorePaymentNotiLog(IN PaymentId BIGINT, IN PaymentLogDate DATETIME)
BEGIN
    INSERT INTO PaymentNotiLog (Payment_Id, Payment_Log_Date) VALUES (PaymentId, PaymentLogDate);
END//

CREATE OR REPLACE PROCEDURE spCheckPaymentNotiLog(IN PaymentId BIGINT, IN PaymentDay INT, IN PaymentMonth INT, IN PaymentYear INT)
BEGIN
    SELECT 1 FROM PaymentNotiLog n
    WHERE n.Payment_Id = PaymentId AND DAY(n.Payment_Log_Date) = PaymentDay AND MONTH(n.Payment_Log_Date) = PaymentMonth
        AND YEAR(n.Payment_Log_Date) = PaymentYear
    LIMIT 1;
END//

DELIMITER ;
