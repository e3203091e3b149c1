// Counter billing, saved order and printed invoice pages.
var app = angular.module('eBillingApp', ['ngSanitize']);

app.controller('BillingCtrl', function ($scope, $http) {
    $scope.objsearch = { strName: '', strMobile: '' };
    $scope.lstcustomer = [];
    $scope.ProdLST = [];
    $scope.cartlst = [];
    $scope.objcupon = {};
    $scope.objpayment = { card: 0, cash: 0, paytm: 0, online: 0 };
    $scope.strMessage = '';

    var pathParts = window.location.pathname.split('/');
    if (pathParts.length > 4 && pathParts[3].toLowerCase() === 'index') {
        $scope.strOrderID = pathParts[4];
        $http.get('/CommonPages/Billing/getSavedOrderdtls', { params: { orderid: $scope.strOrderID } }).then(function (res) {
            $scope.strMessage = res.data.strError === 'Done' ? '' : res.data.strError;
            $scope.cartlst = res.data.ProdLST || [];
            $scope.objcupon = res.data.objcupon || {};
            $scope.strcupondtls = $scope.objcupon.cupondtls;
        });
    }

    $scope.searchCustomer = function () {
        $http.get('/CommonPages/Billing/getcustomerlst', { params: $scope.objsearch }).then(function (res) {
            $scope.lstcustomer = res.data.lstcustomer || [];
        });
    };

    $scope.addCustomer = function () {
        $http.post('/CommonPages/Billing/addcustomerlst', null, { params: $scope.objsearch }).then(function (res) {
            if (res.data.strError === 'Done') {
                $scope.strMessage = 'Customer added';
                $scope.searchCustomer();
            } else {
                $scope.strMessage = 'Both the name and the mobile number are needed to add a customer';
            }
        });
    };

    $scope.selectCustomer = function (objC) {
        $http.get('/CommonPages/Billing/getProductlst', { params: { customerID: objC.id } }).then(function (res) {
            $scope.objcustomer = res.data.CustomerDtlsLst;
            $scope.ProdLST = res.data.ProdLST || [];
            $scope.strOrderID = res.data.strOrderID;
            $scope.cartlst = [];
            $scope.objcupon = {};
        });
    };

    $scope.searchProduct = function () {
        var strUrl = $scope.strprodcode ? '/CommonPages/Billing/getProductlstfrmcode' : '/CommonPages/Billing/getProductlst';
        $http.get(strUrl, { params: { prodcode: $scope.strprodcode, customerID: $scope.objcustomer.id } }).then(function (res) {
            $scope.ProdLST = res.data.ProdLST || [];
        });
    };

    $scope.addProduct = function (objP) {
        $http.post('/CommonPages/Billing/getProductdtls', null, { params: { customerID: $scope.objcustomer.id, prodid: objP.id, qtydtls: objP.Qty, orderid: $scope.strOrderID } }).then(function (res) {
            $scope.strMessage = res.data.strError === 'Done' ? '' : res.data.strError;
            $scope.cartlst = res.data.ProdLST || [];
            objP.PseudoStock -= objP.Qty;
        });
    };

    $scope.removeProduct = function (objP) {
        $http.post('/CommonPages/Billing/removeProductfromcartdtls', null, { params: { prodid: objP.id, qtydtls: objP.Qty, orderid: $scope.strOrderID } }).then(function (res) {
            $scope.cartlst = res.data.ProdLST || [];
        });
    };

    $scope.applyCupon = function () {
        $http.post('/CommonPages/Billing/applycuponcodedtls', null, { params: { strcupondtls: $scope.strcupondtls || '', strorderid: $scope.strOrderID } }).then(function (res) {
            $scope.objcupon = res.data.objcupon || {};
            $scope.cartlst = res.data.lst || [];
        });
    };

    $scope.total = function (strField) {
        return $scope.cartlst.reduce(function (sum, objP) { return sum + objP[strField]; }, 0);
    };

    $scope.payable = function () {
        return $scope.total('Amount') - ($scope.objcupon.errormsgdetails ? 0 : ($scope.objcupon.discountamount || 0));
    };

    $scope.paid = function () {
        var objP = $scope.objpayment;
        return (objP.card || 0) + (objP.cash || 0) + (objP.paytm || 0) + (objP.online || 0);
    };

    $scope.generateInvoice = function () {
        var objP = $scope.objpayment;
        var objpay = { card: objP.card || 0, cash: objP.cash || 0, paytm: objP.paytm || 0, online: objP.online || 0, orderiddtls: String($scope.strOrderID) };
        $http.post('/CommonPages/Billing/generateinvoicedtls', objpay).then(function (res) {
            if (res.data.strError === 'Done') {
                window.location.href = '/CommonPages/Billing/PrintInvoice/' + $scope.strOrderID;
            } else {
                $scope.strMessage = res.data.strError;
            }
        });
    };
});

app.controller('PrintInvoiceCtrl', function ($scope, $http) {
    $http.get('/CommonPages/Billing/getInvoiceDetails', { params: { struripath: window.location.pathname } }).then(function (res) {
        $scope.strError = res.data.strError;
        $scope.objinvoice = res.data.lstInvoiceDetails;
        $scope.lstProduct = res.data.lstProductDetails || [];
    });
    $scope.printInvoice = function () { window.print(); };
});
