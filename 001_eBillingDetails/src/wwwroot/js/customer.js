// Customer page: membership plans and the delivery addresses of the chosen customer (_CustomerAddress partial).
var app = angular.module('eBillingApp', ['ngSanitize']);

app.controller('CustomerCtrl', function ($scope, $http) {
    $scope.objsearch = { strName: '', strMobile: '' };
    $scope.objcustomeraddlst = [];

    $http.get('/CommonPages/Customer/pageLoadupdateMembershipDetails').then(function (res) {
        $scope.lstmembership = res.data.objResultSet.objResultSet || [];
    });

    $scope.searchCustomer = function () {
        $http.get('/CommonPages/Billing/getcustomerlst', { params: $scope.objsearch }).then(function (res) {
            $scope.lstcustomer = res.data.lstcustomer || [];
        });
    };

    $scope.newAddress = function () {
        $scope.objcustomer = { customerid: $scope.objselected.id, custname: $scope.objselected.name, custmobile: $scope.objselected.mobile, custaddresstype: 'HOME', custisdefault: 'Yes' };
    };

    $scope.selectCustomer = function (objC) {
        $scope.objselected = objC;
        $scope.newAddress();
        $http.get('/CommonPages/Customer/pageLoadCustomerDetails', { params: { intCustomerID: objC.id } }).then(function (res) {
            $scope.objcustomeraddlst = res.data.objResultSet || [];
        });
    };

    $scope.btnAddCustomerAddress = function () {
        $http.post('/CommonPages/Customer/insertcustomeraddressdtls', $scope.objcustomer).then(function (res) {
            $scope.strStatus = res.data.strStatus;
            $scope.objcustomeraddlst = res.data.objResultSet || [];
            $scope.newAddress();
        });
    };

    $scope.makeEditClick = function (objP) {
        $scope.objcustomer = angular.copy(objP);
    };

    $scope.makeDefaultClick = function (objP) {
        $http.post('/CommonPages/Customer/customeraddSetDefault', null, { params: { intAddressID: objP.addressid, strCustomerID: objP.customerid } }).then(function (res) {
            $scope.objcustomeraddlst = res.data.objResultSet || [];
        });
    };

    $scope.setClassDTLS = function (objP) { return objP.custisdefault === 'Yes' ? 'btn-success' : 'btn-outline-primary'; };
    $scope.setbtnTXTdetails = function (objP) { return objP.custisdefault === 'Yes' ? 'Default Address' : 'Make Default'; };
    $scope.disableRetultBTN = function (objP) { return objP.custisdefault === 'Yes'; };
});
