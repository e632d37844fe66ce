// Grids of the staticized pages (~/StaticizeFiles): a table whose header names its columns. Its
// rows are filled from a list or a table by column name; an edit grid has an input in every
// cell, and its rows are read back as the DTOs that its page saves.
function TongGrid(id, columns, editable) {
    this.id = id;
    this.columns = columns;
    this.editable = editable;
    this.deleted = [];
}

// Fills the body with rows: a list, or a table ({DataTable: [...]}) as the Ajax methods answer it.
TongGrid.prototype.fill = function (rows) {
    document.getElementById(this.id).tBodies[0].innerHTML = '';
    this.deleted = [];
    rows = rows && rows.DataTable ? rows.DataTable : (rows || []);
    for (var i = 0; i < rows.length; i++) {
        this.addRow(rows[i]);
    }
};

// Adds a row; an edit grid's row keeps the ID of its DTO, none for a new one.
TongGrid.prototype.addRow = function (row) {
    row = row || {};
    var tr = document.getElementById(this.id).tBodies[0].insertRow(-1);
    tr.setAttribute('data-id', row.ID ? row.ID : '');
    for (var i = 0; i < this.columns.length; i++) {
        var value = row[this.columns[i]] == null ? '' : String(row[this.columns[i]]);
        var cell = tr.insertCell(-1);
        if (this.editable) {
            var input = document.createElement('input');
            input.name = this.columns[i];
            input.value = value;
            cell.appendChild(input);
        } else {
            cell.textContent = value;
        }
    }
    return tr;
};

// Removes the row at index; an edit grid saves a row that had an ID as deleted.
TongGrid.prototype.deleteRow = function (index) {
    var body = document.getElementById(this.id).tBodies[0];
    var id = body.rows[index].getAttribute('data-id');
    if (id) {
        this.deleted.push({ ID: Number(id), Status: 3 });
    }
    body.deleteRow(index);
};

// The edit grid's rows in order, new (Status 1) or updated (2), then the deleted ones (3); an
// empty input is left out.
TongGrid.prototype.getRows = function () {
    var list = [];
    var rows = document.getElementById(this.id).tBodies[0].rows;
    for (var i = 0; i < rows.length; i++) {
        var id = rows[i].getAttribute('data-id');
        var dto = { ID: id ? Number(id) : 0, Status: id ? 2 : 1 };
        var inputs = rows[i].getElementsByTagName('input');
        for (var j = 0; j < inputs.length; j++) {
            if (inputs[j].value !== '') {
                dto[inputs[j].name] = inputs[j].value;
            }
        }
        list.push(dto);
    }
    return list.concat(this.deleted);
};
