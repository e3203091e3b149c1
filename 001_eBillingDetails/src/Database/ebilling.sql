-- Schema, stored procedures and seed data of eBilling_Details (MariaDB).

CREATE TABLE weldalia_designation (
    id INT PRIMARY KEY,
    designation_title VARCHAR(100) NOT NULL
);

CREATE TABLE weldalia_admin (
    id INT AUTO_INCREMENT PRIMARY KEY,
    uname VARCHAR(150) NOT NULL UNIQUE,
    upass CHAR(64) NOT NULL,
    email VARCHAR(150),
    fname VARCHAR(150) NOT NULL,
    adm_type INT NOT NULL,
    adm_stat TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE weldalia_customer (
    id INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(150) NOT NULL,
    mobile VARCHAR(20) NOT NULL
);

CREATE TABLE weldalia_customer_address (
    id INT AUTO_INCREMENT PRIMARY KEY,
    customer_id INT NOT NULL,
    cust_name VARCHAR(150),
    cust_mobile VARCHAR(20),
    house_no VARCHAR(100),
    locality VARCHAR(200),
    landmark VARCHAR(200),
    city VARCHAR(100),
    state VARCHAR(100),
    pin VARCHAR(10),
    address_type VARCHAR(20),
    is_default TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE weldalia_productdb (
    id INT AUTO_INCREMENT PRIMARY KEY,
    ProductName VARCHAR(200) NOT NULL,
    ProductCode VARCHAR(50) NOT NULL UNIQUE,
    HsnCode VARCHAR(20),
    PseudoStock INT NOT NULL DEFAULT 0,
    ProductMrp DECIMAL(10,2) NOT NULL,
    ProductOfferprice DECIMAL(10,2) NOT NULL,
    ProductClubprice DECIMAL(10,2) NOT NULL,
    CgstPercent DECIMAL(5,2) NOT NULL DEFAULT 0,
    SgstPercent DECIMAL(5,2) NOT NULL DEFAULT 0,
    IgstPercent DECIMAL(5,2) NOT NULL DEFAULT 0,
    CategoryName VARCHAR(100),
    SubcategoryL1Name VARCHAR(100),
    unit_name VARCHAR(50),
    packing_name VARCHAR(50),
    colourName VARCHAR(50),
    BrandName VARCHAR(100),
    IndividualLimit VARCHAR(20)
);

CREATE TABLE weldalia_orderstatus (
    id INT PRIMARY KEY,
    status_name VARCHAR(50) NOT NULL,
    status_group INT NOT NULL
);

CREATE TABLE weldalia_weborder (
    id INT AUTO_INCREMENT PRIMARY KEY,
    order_id VARCHAR(50) NOT NULL UNIQUE,
    customer_id INT NOT NULL,
    order_status INT NOT NULL DEFAULT 1,
    payment_name VARCHAR(50),
    payment_code VARCHAR(50),
    paymentid VARCHAR(100),
    NetAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    InvoiceAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    cupon_code VARCHAR(50),
    cashback_amount INT NOT NULL DEFAULT 0,
    discount_amount INT NOT NULL DEFAULT 0,
    card_amount BIGINT NOT NULL DEFAULT 0,
    cash_amount BIGINT NOT NULL DEFAULT 0,
    paytm_amount BIGINT NOT NULL DEFAULT 0,
    online_amount BIGINT NOT NULL DEFAULT 0,
    invoice_no VARCHAR(30),
    invoice_date DATETIME,
    invoice_by INT,
    created_by INT,
    delivery_date DATE,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    updated_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE weldalia_weborder_details (
    id INT AUTO_INCREMENT PRIMARY KEY,
    order_id VARCHAR(50) NOT NULL,
    product_id INT NOT NULL,
    qty INT NOT NULL,
    BaseValue DECIMAL(12,2) NOT NULL DEFAULT 0,
    CgstAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    SgstAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    IgstAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    net_amount DECIMAL(12,2) NOT NULL DEFAULT 0
);

CREATE TABLE weldalia_cupon (
    id INT AUTO_INCREMENT PRIMARY KEY,
    cupon_code VARCHAR(50) NOT NULL UNIQUE,
    cupon_message VARCHAR(200) NOT NULL,
    cashback_amount INT NOT NULL DEFAULT 0,
    discount_amount INT NOT NULL DEFAULT 0,
    is_active TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE weldalia_membership (
    id INT AUTO_INCREMENT PRIMARY KEY,
    plan_name VARCHAR(100) NOT NULL,
    plan_amount DECIMAL(10,2) NOT NULL,
    validity_days INT NOT NULL,
    plan_details VARCHAR(300)
);

CREATE TABLE weldalia_delivery_slot (
    id INT AUTO_INCREMENT PRIMARY KEY,
    slot_name VARCHAR(100) NOT NULL
);

CREATE TABLE weldalia_delivery_boy (
    id INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(150) NOT NULL,
    mobile VARCHAR(20) NOT NULL
);

DELIMITER $$

CREATE PROCEDURE sp_updateOrderTotal(IN strOrderID VARCHAR(200))
BEGIN
    UPDATE weldalia_weborder
    SET NetAmount = (SELECT IFNULL(SUM(net_amount), 0) FROM weldalia_weborder_details WHERE order_id = strOrderID),
        InvoiceAmount = NetAmount - discount_amount,
        updated_at = NOW()
    WHERE order_id = strOrderID;
END$$

CREATE PROCEDURE sp_getOrderList_fromStatusID(IN intOrderStatusID INT)
BEGIN
    SELECT w.order_id, w.customer_id, w.payment_name, c.name, c.mobile, w.NetAmount, w.updated_at, w.created_at
    FROM weldalia_weborder w JOIN weldalia_customer c ON c.id = w.customer_id
    WHERE w.order_status = intOrderStatusID
    ORDER BY w.created_at DESC;
END$$

CREATE PROCEDURE sp_getOrderCountdown_dtls()
BEGIN
    SELECT SUM(order_status = 1) AS neworder, SUM(order_status = 2) AS processorder,
           SUM(order_status = 3) AS dispatchorder, SUM(order_status = 4) AS deliveredorder
    FROM weldalia_weborder;
END$$

CREATE PROCEDURE sp_getSearch_OrderList(IN intOrderID VARCHAR(200), IN intOrderDate VARCHAR(200), IN intOrderStatus VARCHAR(200),
    IN intCustomerID VARCHAR(200), IN strCustomerName VARCHAR(200), IN strCustomerMobile VARCHAR(200))
BEGIN
    SELECT w.order_id, w.customer_id, w.payment_name, c.name, c.mobile, w.NetAmount, w.updated_at, w.created_at
    FROM weldalia_weborder w JOIN weldalia_customer c ON c.id = w.customer_id
    WHERE (intOrderID = '' OR w.order_id = intOrderID)
      AND (intOrderDate = '' OR DATE(w.created_at) = intOrderDate)
      AND (intOrderStatus = '' OR w.order_status = intOrderStatus)
      AND (intCustomerID = '' OR w.customer_id = intCustomerID)
      AND (strCustomerName = '' OR c.name LIKE CONCAT('%', strCustomerName, '%'))
      AND (strCustomerMobile = '' OR c.mobile LIKE CONCAT('%', strCustomerMobile, '%'))
    ORDER BY w.created_at DESC;
END$$

CREATE PROCEDURE sp_remove_orderdetails(IN intOrderID VARCHAR(200))
BEGIN
    UPDATE weldalia_productdb p JOIN weldalia_weborder_details d ON d.product_id = p.id
    SET p.PseudoStock = p.PseudoStock + d.qty
    WHERE d.order_id = intOrderID;
    DELETE FROM weldalia_weborder_details WHERE order_id = intOrderID;
    DELETE FROM weldalia_weborder WHERE order_id = intOrderID;
END$$

CREATE PROCEDURE sp_Cupon_Applydetails(IN strOrderID VARCHAR(200), IN strCuponDTLS VARCHAR(200), OUT strOutPutDTLS VARCHAR(500))
BEGIN
    DECLARE vMessage VARCHAR(200);
    DECLARE vCashback INT;
    DECLARE vDiscount INT;
    SELECT cupon_message, cashback_amount, discount_amount INTO vMessage, vCashback, vDiscount
    FROM weldalia_cupon WHERE cupon_code = strCuponDTLS AND is_active = 1 LIMIT 1;
    IF vMessage IS NULL THEN
        SET strOutPutDTLS = 'ERROR:Invalid or inactive coupon code';
    ELSEIF NOT EXISTS (SELECT 1 FROM weldalia_weborder WHERE order_id = strOrderID) THEN
        SET strOutPutDTLS = 'ERROR:Add a product to the order first';
    ELSE
        UPDATE weldalia_weborder SET cupon_code = strCuponDTLS, cashback_amount = vCashback, discount_amount = vDiscount
        WHERE order_id = strOrderID;
        CALL sp_updateOrderTotal(strOrderID);
        SET strOutPutDTLS = CONCAT('SUCCESS:', vMessage, ';', vCashback, ';', vDiscount);
    END IF;
END$$

CREATE PROCEDURE sp_Cupon_DetailsfrmOrder(IN strOrderID VARCHAR(200), OUT strOutPutDTLS VARCHAR(500))
BEGIN
    SET strOutPutDTLS = 'NOTFOUND';
    SELECT CONCAT('SUCCESS:', c.cupon_message, ';', w.cashback_amount, ';', w.discount_amount, ';', w.cupon_code) INTO strOutPutDTLS
    FROM weldalia_weborder w JOIN weldalia_cupon c ON c.cupon_code = w.cupon_code
    WHERE w.order_id = strOrderID LIMIT 1;
END$$

CREATE PROCEDURE sp_getOrder_Details(IN strOrderID VARCHAR(200))
BEGIN
    SELECT s.status_name, w.InvoiceAmount, w.NetAmount, w.payment_code, w.payment_name, w.paymentid, w.delivery_date,
           c.name, c.mobile, w.customer_id, w.created_at
    FROM weldalia_weborder w JOIN weldalia_customer c ON c.id = w.customer_id
    JOIN weldalia_orderstatus s ON s.id = w.order_status
    WHERE w.order_id = strOrderID;
END$$

CREATE PROCEDURE sp_getProduct_dtls(IN strProductCode VARCHAR(200))
BEGIN
    SELECT * FROM weldalia_productdb WHERE ProductCode = strProductCode;
END$$

CREATE PROCEDURE sp_getAllProduct_lst()
BEGIN
    SELECT * FROM weldalia_productdb ORDER BY ProductName;
END$$

CREATE PROCEDURE sp_AddtoCart_OneProduct_main(IN intProductID BIGINT, IN intCustomerID VARCHAR(200), IN intOrderID VARCHAR(200),
    IN intQty BIGINT, IN intUserID BIGINT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM weldalia_weborder WHERE order_id = intOrderID) THEN
        INSERT INTO weldalia_weborder (order_id, customer_id, order_status, payment_name, payment_code, created_by)
        VALUES (intOrderID, intCustomerID, 1, 'Counter', 'PENDING', intUserID);
    END IF;
    IF EXISTS (SELECT 1 FROM weldalia_weborder_details WHERE order_id = intOrderID AND product_id = intProductID) THEN
        UPDATE weldalia_weborder_details SET qty = qty + intQty WHERE order_id = intOrderID AND product_id = intProductID;
    ELSE
        INSERT INTO weldalia_weborder_details (order_id, product_id, qty) VALUES (intOrderID, intProductID, intQty);
    END IF;
    UPDATE weldalia_weborder_details d JOIN weldalia_productdb p ON p.id = d.product_id
    SET d.BaseValue = ROUND(p.ProductOfferprice * d.qty, 2),
        d.CgstAmount = ROUND(p.ProductOfferprice * d.qty * p.CgstPercent / 100, 2),
        d.SgstAmount = ROUND(p.ProductOfferprice * d.qty * p.SgstPercent / 100, 2),
        d.IgstAmount = ROUND(p.ProductOfferprice * d.qty * p.IgstPercent / 100, 2),
        d.net_amount = ROUND(p.ProductOfferprice * d.qty, 2) + ROUND(p.ProductOfferprice * d.qty * p.CgstPercent / 100, 2)
            + ROUND(p.ProductOfferprice * d.qty * p.SgstPercent / 100, 2) + ROUND(p.ProductOfferprice * d.qty * p.IgstPercent / 100, 2)
    WHERE d.order_id = intOrderID AND d.product_id = intProductID;
    UPDATE weldalia_productdb SET PseudoStock = PseudoStock - intQty WHERE id = intProductID;
    CALL sp_updateOrderTotal(intOrderID);
END$$

CREATE PROCEDURE sp_getCartDetails_fromOrderID(IN intOrderID VARCHAR(200))
BEGIN
    SELECT d.product_id, p.ProductName, p.ProductCode, d.qty, d.net_amount, d.BaseValue, d.CgstAmount, d.SgstAmount, d.IgstAmount
    FROM weldalia_weborder_details d JOIN weldalia_productdb p ON p.id = d.product_id
    WHERE d.order_id = intOrderID ORDER BY d.id;
    SELECT IFNULL(SUM(net_amount), 0) AS net_amount FROM weldalia_weborder_details WHERE order_id = intOrderID;
END$$

CREATE PROCEDURE sp_UpdatePsudoProductStock(IN intProductID BIGINT, IN intQty BIGINT, IN intOrderID VARCHAR(200), IN intRemoved BIGINT)
BEGIN
    DELETE FROM weldalia_weborder_details WHERE order_id = intOrderID AND product_id = intProductID;
    UPDATE weldalia_productdb SET PseudoStock = PseudoStock + intQty WHERE id = intProductID;
    CALL sp_updateOrderTotal(intOrderID);
END$$

CREATE PROCEDURE sp_generateInvoice_details_main(IN intCardAmount BIGINT, IN intCashAmount BIGINT, IN intPaytemAmount BIGINT,
    IN intOnlineAmount BIGINT, IN intUserID BIGINT, IN intOrderID VARCHAR(200))
BEGIN
    UPDATE weldalia_weborder
    SET card_amount = intCardAmount, cash_amount = intCashAmount, paytm_amount = intPaytemAmount, online_amount = intOnlineAmount,
        payment_name = CONCAT_WS('/', IF(intCardAmount > 0, 'Card', NULL), IF(intCashAmount > 0, 'Cash', NULL),
            IF(intPaytemAmount > 0, 'Paytm', NULL), IF(intOnlineAmount > 0, 'Online', NULL)),
        payment_code = 'TXN_SUCCESS', order_status = 4, invoice_no = CONCAT('INV', LPAD(id, 6, '0')),
        invoice_date = NOW(), invoice_by = intUserID, updated_at = NOW()
    WHERE order_id = intOrderID;
END$$

CREATE PROCEDURE sp_InsertCustomerAddress_dtls(IN strAddressID VARCHAR(20), IN strCustomerID VARCHAR(20), IN strName VARCHAR(150),
    IN strMobile VARCHAR(20), IN strHouseNo VARCHAR(100), IN strLocality VARCHAR(200), IN strLandmark VARCHAR(200), IN strCity VARCHAR(100),
    IN strState VARCHAR(100), IN strPin VARCHAR(10), IN strAddressType VARCHAR(20), IN strIsDefault VARCHAR(5))
BEGIN
    DECLARE vAddressID INT;
    IF IFNULL(strAddressID, '') = '' THEN
        INSERT INTO weldalia_customer_address (customer_id, cust_name, cust_mobile, house_no, locality, landmark, city, state, pin, address_type)
        VALUES (strCustomerID, strName, strMobile, strHouseNo, strLocality, strLandmark, strCity, strState, strPin, strAddressType);
        SET vAddressID = LAST_INSERT_ID();
    ELSE
        UPDATE weldalia_customer_address
        SET cust_name = strName, cust_mobile = strMobile, house_no = strHouseNo, locality = strLocality, landmark = strLandmark,
            city = strCity, state = strState, pin = strPin, address_type = strAddressType
        WHERE id = strAddressID AND customer_id = strCustomerID;
        SET vAddressID = strAddressID;
    END IF;
    IF strIsDefault = 'Yes' THEN
        UPDATE weldalia_customer_address SET is_default = (id = vAddressID) WHERE customer_id = strCustomerID;
    ELSE
        UPDATE weldalia_customer_address SET is_default = 0 WHERE id = vAddressID;
    END IF;
END$$

DELIMITER ;

INSERT INTO weldalia_designation (id, designation_title) VALUES (1, 'Administrator'), (2, 'Manager'), (3, 'Cashier');

INSERT INTO weldalia_admin (uname, upass, email, fname, adm_type, adm_stat) VALUES
    ('admin', SHA2('admin123', 256), 'admin@example.com', 'Asha Admin', 1, 1),
    ('cashier', SHA2('cashier123', 256), 'cashier@example.com', 'Ravi Cashier', 3, 1),
    ('olduser', SHA2('olduser123', 256), 'olduser@example.com', 'Old User', 3, 0);

INSERT INTO weldalia_orderstatus (id, status_name, status_group) VALUES
    (1, 'New Order', 1), (2, 'Processing', 2), (3, 'Dispatched', 2), (4, 'Delivered', 2);

INSERT INTO weldalia_productdb (ProductName, ProductCode, HsnCode, PseudoStock, ProductMrp, ProductOfferprice, ProductClubprice,
    CgstPercent, SgstPercent, IgstPercent, CategoryName, SubcategoryL1Name, unit_name, packing_name, colourName, BrandName, IndividualLimit) VALUES
    ('Basmati Rice 1kg', 'P1001', '1006', 100, 120, 100, 95, 2.5, 2.5, 0, 'Grocery', 'Rice', 'kg', 'Bag', '', 'IndiaGate', '5'),
    ('Sunflower Oil 1L', 'P1002', '1512', 50, 180, 160, 150, 2.5, 2.5, 0, 'Grocery', 'Oil', 'litre', 'Bottle', '', 'Fortune', '3'),
    ('Bath Soap', 'P1003', '3401', 200, 45, 40, 38, 9, 9, 0, 'Personal Care', 'Soap', 'piece', 'Box', 'Green', 'Medimix', ''),
    ('Steel Tumbler', 'P1004', '7323', 30, 250, 200, 190, 9, 9, 0, 'Kitchen', 'Utensils', 'piece', 'Box', 'Silver', 'Prestige', '');

INSERT INTO weldalia_customer (name, mobile) VALUES
    ('Meera Nair', '9846000001'), ('Arjun Menon', '9846000002'), ('Fathima Rahman', '9846000003');

INSERT INTO weldalia_customer_address (customer_id, cust_name, cust_mobile, house_no, locality, landmark, city, state, pin, address_type, is_default) VALUES
    (1, 'Meera Nair', '9846000001', 'TC 12/345', 'MG Road', 'Near Post Office', 'Kochi', 'Kerala', '682011', 'HOME', 1),
    (2, 'Arjun Menon', '9846000002', 'House 7', 'Pattom', 'Opp. Bank', 'Thiruvananthapuram', 'Kerala', '695004', 'HOME', 1);

INSERT INTO weldalia_cupon (cupon_code, cupon_message, cashback_amount, discount_amount, is_active) VALUES
    ('SAVE50', 'Rs 50 off and Rs 20 cashback', 20, 50, 1),
    ('OLD10', 'Expired offer', 0, 10, 0);

INSERT INTO weldalia_membership (plan_name, plan_amount, validity_days, plan_details) VALUES
    ('Silver', 499, 180, 'Club price on groceries'), ('Gold', 999, 365, 'Club price and free delivery');

INSERT INTO weldalia_delivery_slot (slot_name) VALUES ('09:00 AM - 12:00 PM'), ('12:00 PM - 03:00 PM'), ('04:00 PM - 07:00 PM');

INSERT INTO weldalia_delivery_boy (name, mobile) VALUES ('Suresh Kumar', '9847000001'), ('Anil Das', '9847000002');

CALL sp_AddtoCart_OneProduct_main(1, '1', '1001', 2, 1);
CALL sp_AddtoCart_OneProduct_main(3, '1', '1001', 3, 1);
CALL sp_AddtoCart_OneProduct_main(2, '2', '1002', 1, 1);
CALL sp_AddtoCart_OneProduct_main(4, '3', '1003', 1, 1);
CALL sp_AddtoCart_OneProduct_main(1, '2', '1004', 2, 1);
CALL sp_AddtoCart_OneProduct_main(3, '3', '1005', 2, 1);
UPDATE weldalia_weborder SET payment_name = 'Online', payment_code = 'TXN_SUCCESS', paymentid = CONCAT('PAY', order_id) WHERE order_id IN ('1001', '1003', '1004');
UPDATE weldalia_weborder SET payment_name = 'Cash on Delivery', payment_code = 'COD' WHERE order_id IN ('1002', '1005');
UPDATE weldalia_weborder SET order_status = 2, delivery_date = CURDATE() + INTERVAL 1 DAY WHERE order_id = '1003';
UPDATE weldalia_weborder SET order_status = 3, delivery_date = CURDATE() WHERE order_id = '1004';
UPDATE weldalia_weborder SET order_status = 4, delivery_date = CURDATE() WHERE order_id = '1005';
